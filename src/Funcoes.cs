using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Schema;

// The integrator's shared routines that the plug-in calls: log, XML signature, schema
// validation, standard replies and storage of the city's raw replies.
namespace Funcoes
{
    public static class Log
    {
        private const string ARQUIVO = "integrador_nfse.log";
        private static readonly object trava = new object();

        /// <summary>
        /// Appends a timestamped line to the integrator's log in the working directory.
        /// </summary>
        public static void WriteLine(string texto)
        {
            lock (trava)
            {
                File.AppendAllText(ARQUIVO, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + texto + Environment.NewLine, Encoding.UTF8);
            }
        }
    }

    public static class AssinadorXml
    {
        /// <summary>
        /// Signs the document (enveloped XML-DSig, RSA-SHA1) with the certificate's private key.
        /// With a tag, the first element of that name is signed (by its Id, or the whole document
        /// when it has none) and the Signature goes to its parent; without one, the whole document
        /// is signed and the Signature goes to the root. The plug-in passes atributoId and
        /// tagAssinatura as null, which means just that: the Id attribute, and those places.
        /// </summary>
        public static void AssinaXML(X509Certificate2 certificado, string tag, string atributoId, string tagAssinatura, ref XmlDocument xml)
        {
            XmlElement elemento = tag == null ? xml.DocumentElement : (XmlElement)xml.GetElementsByTagName(tag, "*")[0];

            SignedXml assinatura = new SignedXml(xml);
            assinatura.SigningKey = certificado.GetRSAPrivateKey();
            assinatura.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

            Reference referencia = new Reference(tag != null && elemento.HasAttribute("Id") ? "#" + elemento.GetAttribute("Id") : "");
            referencia.DigestMethod = SignedXml.XmlDsigSHA1Url;
            referencia.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            referencia.AddTransform(new XmlDsigC14NTransform());
            assinatura.AddReference(referencia);

            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificado));
            assinatura.KeyInfo = keyInfo;
            assinatura.ComputeSignature();

            XmlNode destino = tag == null ? xml.DocumentElement : elemento.ParentNode;
            destino.AppendChild(xml.ImportNode(assinatura.GetXml(), true));
        }
    }

    public static class ValidadorXml
    {
        /// <summary>
        /// Validates the document against a schema file that ships beside this assembly, and
        /// throws with the schema's messages when the document is invalid.
        /// </summary>
        public static void ValidaXML(string ns, string arquivo, XmlDocument xml)
        {
            string pasta = Path.GetDirectoryName(new Uri(typeof(ValidadorXml).Assembly.CodeBase).LocalPath);
            xml.Schemas.Add(ns, Path.Combine(pasta, arquivo));

            StringBuilder erros = new StringBuilder();
            xml.Validate((sender, e) => erros.AppendLine(e.Message));
            if (erros.Length > 0)
                throw new XmlSchemaValidationException("XML inválido segundo " + arquivo + ": " + erros);
        }
    }

    public static class Rotinas
    {
        /// <summary>
        /// The standard lot-query reply for a lot that the city has not processed yet.
        /// </summary>
        public static string LoteNaoProcessado()
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>2</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>E4</Codigo>" +
                   "<Mensagem>Lote ainda não processado pela prefeitura</Mensagem><Correcao>Consulte o lote novamente mais tarde</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";
        }
    }

    public static class GravaXmlPrefeitura
    {
        private const string PASTA = "XmlPrefeitura";

        public static void GravaXmlPrefeituraConsulta(string cnpj, string numero, string xml)
        {
            Grava(cnpj, numero, "consulta", xml);
        }

        public static void GravaXmlPrefeituraCancelamento(string cnpj, string numero, string xml)
        {
            Grava(cnpj, numero, "cancelamento", xml);
        }

        /// <summary>
        /// Writes the city's raw reply under the working directory, named by CNPJ, NFS-e number
        /// and kind.
        /// </summary>
        private static void Grava(string cnpj, string numero, string tipo, string xml)
        {
            Directory.CreateDirectory(PASTA);
            File.WriteAllText(Path.Combine(PASTA, cnpj + "_" + numero + "_" + tipo + ".xml"), xml, Encoding.UTF8);
        }
    }
}
