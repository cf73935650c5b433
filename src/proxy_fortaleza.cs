/*
 * Calls the city's NFS-e web service from .NET through SoapHttpClientProtocol: each public method
 * passes its own name and arguments to Invoke, which serializes them into a SOAP request, posts it
 * to Url and blocks until it can deserialize the reply. The production class sets its address in
 * its constructor. The homologation class inherits every operation and replaces only that address,
 * so a caller picks the environment by choosing which namespace's class to construct. A fault
 * returned by the server reaches the caller as an exception instead of as reply text.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;

// SOAP 1.1 client proxies of the city's ServiceGinfesImplService, in the form a web reference
// generates. Each operation sends the header (arg0) and the data (arg1) as XML text and returns
// the city's reply as text.

namespace proxy_fortaleza
{
    /// <summary>
    /// The debugger steps over these members, and the designer opens the class as code rather than
    /// as a component.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ServiceGinfesImplServiceSoapBinding", Namespace = "http://producao.ginfes.com.br")]
    public class ServiceGinfesImplServiceService : SoapHttpClientProtocol
    {
        public ServiceGinfesImplServiceService()
        {
            // Invoke reads Url on each call, so a caller can still point an instance at another
            // address after construction and before calling an operation.
            this.Url = "https://iss.fortaleza.ce.gov.br/grpfor-iss/ServiceGinfesImplService";
        }

        /// <summary>
        /// An empty SOAPAction is sent. The operation's wrapper element is in the producao
        /// namespace, while Unqualified makes arg0, arg1 and return plain elements in no namespace.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://producao.ginfes.com.br", ResponseNamespace = "http://producao.ginfes.com.br")]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public string RecepcionarLoteRpsV3([XmlElement(Form = XmlSchemaForm.Unqualified)] string arg0, [XmlElement(Form = XmlSchemaForm.Unqualified)] string arg1)
        {
            // Invoke finds this method's serialization metadata by the name given, so the string
            // must match the method's own name. results[0] holds the deserialized return element.
            object[] results = this.Invoke("RecepcionarLoteRpsV3", new object[] { arg0, arg1 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://producao.ginfes.com.br", ResponseNamespace = "http://producao.ginfes.com.br")]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public string ConsultarLoteRpsV3([XmlElement(Form = XmlSchemaForm.Unqualified)] string arg0, [XmlElement(Form = XmlSchemaForm.Unqualified)] string arg1)
        {
            object[] results = this.Invoke("ConsultarLoteRpsV3", new object[] { arg0, arg1 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://producao.ginfes.com.br", ResponseNamespace = "http://producao.ginfes.com.br")]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public string ConsultarSituacaoLoteRpsV3([XmlElement(Form = XmlSchemaForm.Unqualified)] string arg0, [XmlElement(Form = XmlSchemaForm.Unqualified)] string arg1)
        {
            object[] results = this.Invoke("ConsultarSituacaoLoteRpsV3", new object[] { arg0, arg1 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://producao.ginfes.com.br", ResponseNamespace = "http://producao.ginfes.com.br")]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public string ConsultarNfsePorRpsV3([XmlElement(Form = XmlSchemaForm.Unqualified)] string arg0, [XmlElement(Form = XmlSchemaForm.Unqualified)] string arg1)
        {
            object[] results = this.Invoke("ConsultarNfsePorRpsV3", new object[] { arg0, arg1 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://producao.ginfes.com.br", ResponseNamespace = "http://producao.ginfes.com.br")]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public string ConsultarNfseV3([XmlElement(Form = XmlSchemaForm.Unqualified)] string arg0, [XmlElement(Form = XmlSchemaForm.Unqualified)] string arg1)
        {
            object[] results = this.Invoke("ConsultarNfseV3", new object[] { arg0, arg1 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://producao.ginfes.com.br", ResponseNamespace = "http://producao.ginfes.com.br")]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public string CancelarNfse([XmlElement(Form = XmlSchemaForm.Unqualified)] string arg0)
        {
            // Cancellation is the only operation with a single argument, so its request carries
            // just arg0.
            object[] results = this.Invoke("CancelarNfse", new object[] { arg0 });
            return (string)results[0];
        }
    }
}

namespace proxyh_fortaleza
{
    // The homologation service has the same operations as production, at another URL.
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ServiceGinfesImplServiceSoapBinding", Namespace = "http://producao.ginfes.com.br")]
    public class ServiceGinfesImplServiceService : proxy_fortaleza.ServiceGinfesImplServiceService
    {
        public ServiceGinfesImplServiceService()
        {
            // The base constructor runs first and sets the production address. This assignment
            // then replaces it, so every inherited operation posts here, over plain http rather
            // than https.
            this.Url = "http://isshomo.sefin.fortaleza.ce.gov.br/grpfor-iss/ServiceGinfesImplService";
        }
    }
}
