/*
 * Translates the caller's nfsetipos requests into the city's v03 web-service messages and rewrites
 * the city's replies as response strings in the caller's nfse.xsd namespace. Most Beltaro methods
 * convert the request to a v03 type and serialize it with XmlSerializer, sign it through
 * AssinadorXml when a certificate is given, choose the production or homologation proxy from the
 * Ambiente string and rebuild the reply by string concatenation. BeltaroEnviarLoteRpsSincrono
 * chains sending, situation polling and the lot query. The fields gsXmlPrefeitura and gsNumeroNota
 * carry the raw reply and a note number back to the calling method, which files the raw reply only
 * when a number was set.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Funcoes;
using nfsecomum;
using nfsetipos;


namespace plugins
{
    /// <summary>
    /// Implements IPluginSolucao for one city's service. The two instance fields are written by
    /// every query and cancellation call, so their values belong to whichever call on the instance
    /// wrote them last.
    /// </summary>
    public class plugin_fortaleza : nfsecomum.IPluginSolucao
    {
        /// <summary>
        /// Returned to the host by Versao. The longer VERSAO text below is only written into the
        /// log line at the start of each Beltaro method.
        /// </summary>
        private const string VERSAONOVA = "4";
        private const string VERSAO = "v4 10/05/2022";
        private const string NAMESPACE = "http://www.ginfes.com.br/";
        /// <summary>
        /// SOAP header passed as the first argument to every V3 proxy operation used here: lot
        /// reception, lot query, situation query and both note queries. The cancellation operation
        /// takes only the request body, so it is sent without this header.
        /// </summary>
        private const string CABECALHO = "<ns2:cabecalho versao=\"3\" xmlns:ns2=\"http://www.ginfes.com.br/cabecalho_v03.xsd\"><versaoDados>3</versaoDados></ns2:cabecalho>";
        /// <summary>
        /// Raw text of the city's last query or cancellation reply. It is assigned right after the
        /// proxy call and read only when gsNumeroNota is non-empty at the end of the same method.
        /// </summary>
        private string gsXmlPrefeitura = "";
        /// <summary>
        /// Note number whose raw reply should be filed. Each query and cancellation method clears
        /// it after the proxy returns. MontaCompNfse or MontaRetCancelamento set it while building
        /// a successful response, and a non-empty value at the end of the method triggers
        /// GravaXmlPrefeitura.
        /// </summary>
        private string gsNumeroNota = "";

        /// <summary>
        /// Runs once, before the type is first used.
        /// ServicePointManager.ServerCertificateValidationCallback is process-wide, so this
        /// assignment replaces any callback set earlier and also governs other HTTPS requests that
        /// go through ServicePointManager in the same application domain.
        /// </summary>
        static plugin_fortaleza()
        {
            System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidaCertificado;
        }

        public void Versao(ref string versao)
        {
            versao = VERSAONOVA;
        }

        /// <summary>
        /// Fixed service addresses; the host hands the chosen one back as the url argument of each
        /// Beltaro method. The proxies attach the client certificate only when url starts with
        /// "https", so a call made with the homologation address as written here carries no client
        /// certificate.
        /// </summary>
        public void RetornaURLs(ref string producao, ref string homologacao)
        {
            producao = "https://iss.fortaleza.ce.gov.br/grpfor-iss/ServiceGinfesImplService?wsdl";
            homologacao = "http://isshomo.sefin.fortaleza.ce.gov.br/grpfor-iss/ServiceGinfesImplService?wsdl";
        }

        /// <summary>
        /// Valida o certificado do servidor. Aceita apenas certificados sem erros de validação.
        /// </summary>
        private static bool ValidaCertificado(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            Log.WriteLine("Validando certificado: " + certificate.GetName());
            // When this returns false the TLS handshake fails and the proxy call throws. In every
            // Beltaro method the proxy call sits before the try block, so that exception reaches
            // the host instead of being turned into an E99 response.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Sends one lot of RPS and writes an EnviarLoteRpsResposta into resposta. On acceptance it
        /// holds NumeroLote, DataRecebimento and Protocolo, on rejection the city's messages, and
        /// an E99 message when the reply could not be read. If the reply parses but has neither
        /// Protocolo nor MensagemRetorno, resposta keeps whatever value the caller passed in.
        /// Conversion, serialization and the proxy call run outside the try, so their exceptions
        /// propagate.
        /// </summary>
        public void BeltaroEnviarLoteRps(BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_fortaleza BeltaroEnviarLoteRps " + VERSAO);

            enviar_lote_rps_envio_v03.EnviarLoteRpsEnvio enviarNovo = ConverteEnviarLoteRpsEnvio(envio);

            // The 512000 is only the MemoryStream's initial capacity, and the stream grows if the
            // serialized lot is larger. After rewinding, one Read of stream.Length bytes copies
            // the whole buffer, which holds for MemoryStream, and the bytes are decoded as UTF-8
            // text.
            Stream stream = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(enviar_lote_rps_envio_v03.EnviarLoteRpsEnvio));
            serializer.Serialize(stream, enviarNovo, null);
            stream.Seek(0, SeekOrigin.Begin);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            string sEnvio = System.Text.Encoding.UTF8.GetString(data);

            Log.WriteLine("ENVIO convertido\r\n" + sEnvio);

            //XmlDocument
            XmlDocument xmlEnvio = new XmlDocument();
            // Parsed into an XmlDocument because AssinadorXml signs the document in place through
            // its ref parameter.
            xmlEnvio.LoadXml(sEnvio);

            if (certificado != null)
            {
                Log.WriteLine("certificado versao: " + certificado.Version);
                Log.WriteLine("certificado expira: " + certificado.GetExpirationDateString());
                // LoteRps is passed as the second argument here, while the query methods pass
                // null. The signed result is read back from xmlEnvio on the next line.
                AssinadorXml.AssinaXML(certificado, "LoteRps", null, null, ref xmlEnvio);
            }
            // Without a certificate this is just the serialized lot re-emitted by XmlDocument, so
            // the unsigned message still goes out.
            sEnvio = xmlEnvio.OuterXml;

            Log.WriteLine("ENVIO assinado\r\n" + sEnvio);

            string sResposta = "";
            // The environment check here ignores case ("P" or "p"). The other operations compare
            // against lowercase only, and BeltaroConsultarLoteRps checks for "h" instead.
            if (envio.Ambiente.ToUpper().Equals("P"))
            {
                proxy_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxy_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                // The client certificate is attached only for an https address and a non-null
                // certificate. In both branches url replaces the proxy's own default address.
                if (url.StartsWith("https") && certificado != null)
                    proxyNovo.ClientCertificates.Add(certificado);
                // The proxy returns the city's reply as a string. It is logged before parsing, so
                // a reply that fails to parse can still be inspected in the log.
                sResposta = proxyNovo.RecepcionarLoteRpsV3(CABECALHO, sEnvio);
            }
            else
            {
                proxyh_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxyh_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https") && certificado != null)
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.RecepcionarLoteRpsV3(CABECALHO, sEnvio);
            }
            

            Log.WriteLine("RESPOSTA\r\n" + sResposta);

            XmlDocument xmlResNfse = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // reply. The other reply parsers in this class do the same.
            xmlResNfse.XmlResolver = null;

            XmlNodeList nListProtocolo = null;
            XmlNodeList nListNumLote = null;
            XmlNodeList nListDtaRetorno = null;
            XmlNodeList nsMensRetorno = null;
            try
            {
                // A non-XML reply throws into the catch below, which turns it into an E99 response.
                xmlResNfse.LoadXml(sResposta);
                // Passing "*" as the namespace matches on local name in any namespace. This finds
                // the city's prefixed elements without knowing their namespace URIs.
                nListProtocolo = xmlResNfse.GetElementsByTagName("Protocolo", "*");
                nListNumLote = xmlResNfse.GetElementsByTagName("NumeroLote", "*");
                nListDtaRetorno = xmlResNfse.GetElementsByTagName("DataRecebimento", "*");
                nsMensRetorno = xmlResNfse.GetElementsByTagName("MensagemRetorno", "*");
                // A Protocolo element marks acceptance. NumeroLote and DataRecebimento are read at
                // index 0 without a count check. If either is absent, the indexer yields null,
                // InnerText throws NullReferenceException, and the catch below produces the E99
                // response instead.
                if (nListProtocolo != null && nListProtocolo.Count > 0)
                {
                    resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><NumeroLote>" + nListNumLote[0].InnerText + "</NumeroLote><DataRecebimento>" + nListDtaRetorno[0].InnerText + "</DataRecebimento><Protocolo>" + nListProtocolo[0].InnerText + "</Protocolo></EnviarLoteRpsResposta>";
                }
                else
                {
                    if (nsMensRetorno != null && nsMensRetorno.Count > 0)
                    {
                        sResposta = "";

                        // A message with fewer than two child nodes makes Item(0) or Item(1)
                        // return null. InnerText then throws, and the whole reply becomes the E99
                        // response below.
                        foreach (XmlNode node in nsMensRetorno)
                        {
                            // Each MensagemRetorno holds code, message and an optional correction
                            // as its children. A missing correction becomes an empty one.
                            sResposta += "<MensagemRetorno><Codigo>" + node.ChildNodes.Item(0).InnerText +
                                         "</Codigo><Mensagem>" + node.ChildNodes.Item(1).InnerText +
                                         "</Mensagem><Correcao>" + (node.ChildNodes.Item(2) != null ? node.ChildNodes.Item(2).InnerText : "") +
                                         "</Correcao></MensagemRetorno>";
                        }
                        // The message list goes inside EnviarLoteRpsResposta in the caller's
                        // namespace. BeltaroEnviarLoteRpsSincrono later renames that root when no
                        // Protocolo is present.
                        resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" +
                                    sResposta + "</ListaMensagemRetorno></EnviarLoteRpsResposta>";
                    }
                }
            }
            catch (Exception erro)
            {
                Log.WriteLine("Nota com erro 2: catch: " + erro.Message);

                // This error response has no XML declaration, unlike the success and message
                // responses. It carries the exception text as Correcao so the host can show why
                // the reply was rejected.
                resposta = "<EnviarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>" +
                            "E99" + "</Codigo><Mensagem>" + "Verficiar Log do integrador para identificar erro" + "</Mensagem><Correcao>" + erro.Message +
                            "</Correcao></MensagemRetorno></ListaMensagemRetorno></EnviarLoteRpsResposta>";
            }

        }

        /// <summary>
        /// Sends the lot and polls its situation until the city reports a final state or the
        /// attempts run out. It then returns either the lot query result or
        /// Rotinas.LoteNaoProcessado. With tentativas 3 and intervalo 5, at most three situation
        /// queries are made, each non-final one followed by a 5-second sleep, so up to 15 seconds
        /// are spent sleeping. With tentativas 0 no query is made and situacao stays "1".
        /// </summary>
        public void BeltaroEnviarLoteRpsSincrono(BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, int tentativas, int intervalo, ref string resposta)
        {
            Log.WriteLine("plugin_fortaleza BeltaroEnviarLoteRpsSincrono " + VERSAO);

            BeltaroEnviarLoteRps(envio, url, certificado, ref resposta);
            // já que ele enviou a situação 1 diretamente para o enviarloterps, eu tenho que chamar o consultarlote programaticamente
            // verificando se o lote foi processado
            if (!resposta.Contains("<Protocolo>"))
            {
                resposta = resposta.Replace("EnviarLoteRpsResposta", "ConsultarLoteRpsResposta"); // substituo a tag do resposta dele com a resposta verdadeira do enviarlote
            }
            else
            {
                // The protocol is cut out of the standard response built by BeltaroEnviarLoteRps.
                // That response has exactly one Protocolo element.
                int inicio = resposta.IndexOf("<Protocolo>") + "<Protocolo>".Length;
                // Example: for ...<Protocolo>987</Protocolo>..., inicio points at the 9 and
                // tamanho is 3, so protocolo is "987".
                int tamanho = resposta.IndexOf("</Protocolo>") - inicio;
                string protocolo = resposta.Substring(inicio, tamanho);
                // A lot query request is built from the sent lot's CNPJ/CPF, municipal
                // registration and the protocol. It copies the lot's Ambiente, which each later
                // method tests in its own way to pick a proxy.
                BeltaroConsultarLoteRpsEnvio beltaroConsultarLoteRpsEnvio = new BeltaroConsultarLoteRpsEnvio();
                beltaroConsultarLoteRpsEnvio.ConsultarLoteRpsEnvio = new ConsultarLoteRpsEnvio();
                beltaroConsultarLoteRpsEnvio.ConsultarLoteRpsEnvio.Prestador = new tcIdentificacaoPrestador();
                beltaroConsultarLoteRpsEnvio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj = new tcCpfCnpj();
                beltaroConsultarLoteRpsEnvio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item = envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item;
                beltaroConsultarLoteRpsEnvio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.ItemElementName = envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.ItemElementName;
                beltaroConsultarLoteRpsEnvio.ConsultarLoteRpsEnvio.Prestador.InscricaoMunicipal = envio.EnviarLoteRpsEnvio.LoteRps.InscricaoMunicipal;
                beltaroConsultarLoteRpsEnvio.ConsultarLoteRpsEnvio.Protocolo = protocolo;
                beltaroConsultarLoteRpsEnvio.Ambiente = envio.Ambiente;
                string situacao = "1";
                for (int i = 0; i < tentativas; i++)
                {
                    resposta = ConsultarSituacaoLoteRps(beltaroConsultarLoteRpsEnvio, url, certificado);
                    // A reply without a Situacao tag carries only the city's messages, so it is
                    // taken as final (3) and the lot query below reports them.
                    inicio = resposta.IndexOf("<Situacao>") + "<Situacao>".Length;
                    tamanho = resposta.IndexOf("</Situacao>") - inicio;
                    situacao = resposta.Contains("</Situacao>") ? resposta.Substring(inicio, tamanho) : "3";
                    Log.WriteLine("Situacao: " + situacao);

                    // Only 3 and 4 stop polling; any other value, including 1, 2 or an unexpected
                    // one, keeps looping. After the loop only 1 and 2 lead to LoteNaoProcessado.
                    // An unexpected last value such as 5 therefore still triggers the full lot
                    // query below.
                    if (situacao.Equals("3") || situacao.Equals("4"))
                    {
                        break;
                    }
                    // Blocks the calling thread for intervalo seconds between situation queries.
                    System.Threading.Thread.Sleep(intervalo * 1000);
                }
                if (situacao.Equals("1") || situacao.Equals("2"))
                {
                    // The not-processed response comes from Rotinas.LoteNaoProcessado, and nothing
                    // is filed through GravaXmlPrefeitura on this path.
                    resposta = Rotinas.LoteNaoProcessado();
                }
                else
                {
                    // The full lot query overwrites resposta and handles filing of the raw reply
                    // itself.
                    BeltaroConsultarLoteRps(beltaroConsultarLoteRpsEnvio, url, certificado, ref resposta);
                }
            }
        }

        /// <summary>
        /// Queries a lot by protocol and writes a ConsultarLoteRpsResposta. It holds Situacao 4
        /// with a ListaNfse when notes came back, Situacao 3 or 2 with the city's messages, or
        /// Situacao 1 with an E99 message when the reply could not be read. Unlike the other
        /// queries, the signed request is validated against the v03 schema before sending.
        /// </summary>
        public void BeltaroConsultarLoteRps(BeltaroConsultarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_fortaleza BeltaroConsultarLoteRps " + VERSAO);

            consultar_lote_rps_envio_v03.ConsultarLoteRpsEnvio consultarNovo = ConverteConsultarLoteRpsEnvio(envio.ConsultarLoteRpsEnvio);

            Stream stream = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(consultar_lote_rps_envio_v03.ConsultarLoteRpsEnvio));
            serializer.Serialize(stream, consultarNovo, null);
            stream.Seek(0, SeekOrigin.Begin);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            string sEnvio = System.Text.Encoding.UTF8.GetString(data);

            Log.WriteLine("ENVIO convertido\r\n" + sEnvio);

            XmlDocument xmlEnvio = new XmlDocument();
            xmlEnvio.LoadXml(sEnvio);

            if (certificado != null)
            {
                // Called with null where the send passes LoteRps and the cancellation passes
                // NumeroNfse.
                AssinadorXml.AssinaXML(certificado, null, null, null, ref xmlEnvio);
            }
            sEnvio = xmlEnvio.OuterXml;

            Log.WriteLine("ENVIO assinado\r\n" + sEnvio);

            // The signed text is parsed again so validation sees the document as the text that
            // will be sent.
            xmlEnvio.LoadXml(sEnvio);

            // Checked against servico_consultar_lote_rps_envio_v03.xsd and its target namespace.
            // The other request kinds are sent without this check.
            ValidadorXml.ValidaXML("http://www.ginfes.com.br/servico_consultar_lote_rps_envio_v03.xsd", "servico_consultar_lote_rps_envio_v03.xsd", xmlEnvio);

            ///
            /// Chama a prefeitura através do proxy
            /// 
            string sResposta = "";
            // Only the exact lowercase "h" selects homologation here, so an empty or unexpected
            // Ambiente reaches the production proxy. In the other methods such a value reaches
            // homologation.
            if (envio.Ambiente == "h")
            {
                proxyh_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxyh_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarLoteRpsV3(CABECALHO, sEnvio);
            }
            else
            {
                proxy_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxy_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarLoteRpsV3(CABECALHO, sEnvio);
            }
            // The raw reply is kept and the number cleared before parsing, so a number left by an
            // earlier call cannot cause this reply to be filed. Only MontaCompNfse below sets it
            // again.
            gsXmlPrefeitura = sResposta;
            gsNumeroNota = "";
            Log.WriteLine("RESPOSTA\r\n" + sResposta);

            try
            {
                XmlDocument xmlResNfse = new XmlDocument(); 
                xmlResNfse.XmlResolver = null;
                xmlResNfse.LoadXml(sResposta);
                XmlNodeList nListNfse = xmlResNfse.GetElementsByTagName("ListaNfse", "*");
                // A ListaNfse element means notes were returned. MontaCompNfse reads the first
                // occurrence of each element it needs, so the response carries one CompNfse even
                // when the lot produced several notes.
                if (nListNfse != null && nListNfse.Count > 0)
                {
                    resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>4</Situacao><ListaNfse>" +
                        MontaCompNfse(sResposta, envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item) + "</ListaNfse></ConsultarLoteRpsResposta>";
                }
                else
                {
                    XmlNodeList nsMensRetorno = xmlResNfse.GetElementsByTagName("MensagemRetorno", "*");

                    // A message-only reply defaults to Situacao 3. Codes A02, E4 and E517 set it
                    // to 2, the value the polling loop in BeltaroEnviarLoteRpsSincrono treats as
                    // not yet final. Once set to 2, no later message resets it.
                    string situacao = "3";
                    sResposta = "";
                    foreach (XmlNode node in nsMensRetorno)
                    {
                        // Code and message are read without null checks here. A MensagemRetorno
                        // with fewer than two children therefore ends in the catch below with
                        // Situacao 1.
                        sResposta += "<MensagemRetorno><Codigo>" + node.ChildNodes.Item(0).InnerText +
                                        "</Codigo><Mensagem>" + node.ChildNodes.Item(1).InnerText +
                                        "</Mensagem><Correcao>" + (node.ChildNodes.Item(2) != null ? node.ChildNodes.Item(2).InnerText : "") +
                                        "</Correcao></MensagemRetorno>";

                        if (node.ChildNodes.Item(0).InnerText.Equals("A02") || node.ChildNodes.Item(0).InnerText.Equals("E4") || node.ChildNodes.Item(0).InnerText.Equals("E517")) situacao = "2";
                    }
                    resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>" +
                                situacao + "</Situacao><ListaMensagemRetorno>" +
                                sResposta + "</ListaMensagemRetorno></ConsultarLoteRpsResposta>";
                }
            }
            catch (Exception erro)
            {
                Log.WriteLine("Nota com erro 2: catch: " + erro.Message);
                // Any exception while reading the reply yields Situacao 1 with E99 and the
                // exception text as Correcao. This includes exceptions from MontaCompNfse or from
                // reading integrador_nfse.xml.
                resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>1</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>" +
                            "E99" + "</Codigo><Mensagem>" + "Erro de exceção no plugin_fortaleza" + "</Mensagem><Correcao>" + erro.Message +
                            "</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";
            }

            // Filing happens only when MontaCompNfse got far enough to set gsNumeroNota, and is
            // keyed by the prestador CNPJ/CPF from the request. If MontaCompNfse throws after
            // setting the number, the raw reply is still filed, because the number stays set
            // through the catch.
            if (gsNumeroNota != "")
                GravaXmlPrefeitura.GravaXmlPrefeituraConsulta(envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item, gsNumeroNota, gsXmlPrefeitura);
        }

        /// <summary>
        /// Looks up one note by its RPS identification and writes a ConsultarNfseRpsResposta
        /// holding a CompNfse, the city's messages, or an E99 message. verificaNumeroNfse first
        /// rewrites the reply's note number, so parsing and MontaCompNfse work on the rewritten
        /// text.
        /// </summary>
        public void BeltaroConsultarNfseRps(BeltaroConsultarNfseRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_fortaleza BeltaroConsultarNfseRps " + VERSAO);

            consultar_nfse_rps_envio_v03.ConsultarNfseRpsEnvio consultarNovo = ConverteConsultarNfseRpsEnvio(envio.ConsultarNfseRpsEnvio);

            Stream stream = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(consultar_nfse_rps_envio_v03.ConsultarNfseRpsEnvio));
            serializer.Serialize(stream, consultarNovo, null);
            stream.Seek(0, SeekOrigin.Begin);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            string sEnvio = System.Text.Encoding.UTF8.GetString(data);

            Log.WriteLine("ENVIO convertido\r\n" + sEnvio);

            XmlDocument xmlEnvio = new XmlDocument();
            xmlEnvio.LoadXml(sEnvio);

            if (certificado != null)
            {
                AssinadorXml.AssinaXML(certificado, null, null, null, ref xmlEnvio);
            }
            sEnvio = xmlEnvio.OuterXml;

            Log.WriteLine("ENVIO assinado\r\n" + sEnvio);

            string sResposta = "";
            // Only the exact lowercase "p" selects production, here and in the remaining methods.
            // Any other value, including "P", goes to the homologation proxy.
            if (envio.Ambiente.Equals("p"))
            {
                proxy_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxy_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarNfsePorRpsV3(CABECALHO, sEnvio);
            }
            else
            {
                proxyh_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxyh_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarNfsePorRpsV3(CABECALHO, sEnvio);
            }
            gsXmlPrefeitura = sResposta;
            gsNumeroNota = "";
            Log.WriteLine("RESPOSTA\r\n" + sResposta);

            try
            {
                // When the CNPJ's flag is not "s", the first Numero is shortened here.
                // MontaCompNfse then applies retornaNumeroNfse again to the shortened value, which
                // leaves it unchanged, and stores that value in gsNumeroNota. Example: the
                // 12-character number 123456789012 becomes 56789012.
                sResposta = verificaNumeroNfse(sResposta, envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item);

                XmlDocument xmlResNfse = new XmlDocument();
                xmlResNfse.XmlResolver = null;
                xmlResNfse.LoadXml(sResposta);

                // CompNfse marks success for this operation, while the lot and range queries look
                // for ListaNfse.
                XmlNodeList nListNfse = xmlResNfse.GetElementsByTagName("CompNfse", "*");
                if (nListNfse != null && nListNfse.Count > 0)
                {
                    resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                            MontaCompNfse(sResposta, envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item) + "</ConsultarNfseRpsResposta>";
                }
                else
                {
                    XmlNodeList nsMensRetorno = xmlResNfse.GetElementsByTagName("MensagemRetorno", "*");

                    sResposta = "";
                    foreach (XmlNode node in nsMensRetorno)
                    {
                        // Each child is null-checked, so a message with missing parts yields empty
                        // elements instead of an exception.
                        string cod = node.ChildNodes.Item(0) != null ? node.ChildNodes.Item(0).InnerText : "";
                        string msg = node.ChildNodes.Item(1) != null ? node.ChildNodes.Item(1).InnerText : "";
                        string cor = node.ChildNodes.Item(2) != null ? node.ChildNodes.Item(2).InnerText : "";
                        sResposta += "<MensagemRetorno><Codigo>" + cod +
                                        "</Codigo><Mensagem>" + msg +
                                        "</Mensagem><Correcao>" + cor +
                                        "</Correcao></MensagemRetorno>";
                    }
                    // The message response has no XML declaration and no xsi or xsd declarations,
                    // unlike the success response above.
                    resposta = "<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" +
                            sResposta + "</ListaMensagemRetorno></ConsultarNfseRpsResposta>";
                }
            }
            catch (Exception erro)
            {
                Log.WriteLine("Nota com erro 2: catch: " + erro.Message);
                resposta = "<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>" +
                             "E99" + "</Codigo><Mensagem>" + "Erro de exceção no plugin_fortaleza" + "</Mensagem><Correcao>" + erro.Message +
                            "</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseRpsResposta>";
            }

            // On success sResposta holds the rewritten reply, and after a message-only reply it
            // holds the collected message elements. After a caught exception it holds the raw or
            // rewritten reply, depending on where the exception occurred.
            Log.WriteLine("RESPOSTA convertida\r\n" + sResposta);

            if (gsNumeroNota != "")
                GravaXmlPrefeitura.GravaXmlPrefeituraConsulta(envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item, gsNumeroNota, gsXmlPrefeitura);
        }

        /// <summary>
        /// Queries notes for a range request but sends only the range's initial number, shortened
        /// by retornaNumeroNfse. It writes a ConsultarNfseFaixaResposta with one CompNfse inside
        /// ListaNfse, the city's messages, or an E99 message.
        /// </summary>
        public void BeltaroConsultarNfse(BeltaroConsultarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_fortaleza BeltaroConsultarNfse " + VERSAO);

            consultar_nfse_envio_v03.ConsultarNfseEnvio consultarNovo = ConverteConsultarNfseEnvio(envio.ConsultarNfseFaixaEnvio);

            Stream stream = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(consultar_nfse_envio_v03.ConsultarNfseEnvio));
            serializer.Serialize(stream, consultarNovo, null);
            stream.Seek(0, SeekOrigin.Begin);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            string sEnvio = System.Text.Encoding.UTF8.GetString(data);

            Log.WriteLine("ENVIO convertido\r\n" + sEnvio);

            XmlDocument xmlEnvio = new XmlDocument();
            xmlEnvio.LoadXml(sEnvio);

            if (certificado != null)
            {
                AssinadorXml.AssinaXML(certificado, null, null, null, ref xmlEnvio);
            }
            sEnvio = xmlEnvio.OuterXml;

            Log.WriteLine("ENVIO assinado\r\n" + sEnvio);

            string sResposta = "";
            if (envio.Ambiente.Equals("p"))
            {
                proxy_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxy_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarNfseV3(CABECALHO, sEnvio);
            }
            else
            {
                proxyh_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxyh_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarNfseV3(CABECALHO, sEnvio);
            }
            gsXmlPrefeitura = sResposta;
            gsNumeroNota = "";
            Log.WriteLine("RESPOSTA\r\n" + sResposta);

            try
            {
                XmlDocument xmlResNfse = new XmlDocument();
                xmlResNfse.XmlResolver = null;
                xmlResNfse.LoadXml(sResposta);

                XmlNodeList nListNfse = xmlResNfse.GetElementsByTagName("ListaNfse", "*");
                if (nListNfse != null && nListNfse.Count > 0)
                {
                    resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarNfseFaixaResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaNfse>" +
                                MontaCompNfse(sResposta, envio.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.Item) + "</ListaNfse></ConsultarNfseFaixaResposta>";
                }
                else
                {
                    XmlNodeList nsMensRetorno = xmlResNfse.GetElementsByTagName("MensagemRetorno", "*");

                    sResposta = "";
                    foreach (XmlNode node in nsMensRetorno)
                    {
                        string cod = node.ChildNodes.Item(0) != null ? node.ChildNodes.Item(0).InnerText : "";
                        string msg = node.ChildNodes.Item(1) != null ? node.ChildNodes.Item(1).InnerText : "";
                        string cor = node.ChildNodes.Item(2) != null ? node.ChildNodes.Item(2).InnerText : "";
                        // When a message has no text, its code is shown as the message and the
                        // code becomes E99, and an empty Correcao is left out entirely. Example: a
                        // MensagemRetorno whose only child holds X yields Codigo E99, Mensagem X
                        // and no Correcao.
                        sResposta += "<MensagemRetorno><Codigo>" + (msg.Trim() != "" ? cod : "E99") +
                                        "</Codigo><Mensagem>" + (msg.Trim() != "" ? msg : cod) +
                                        "</Mensagem>" + (cor.Trim() != "" ? "<Correcao>" + cor + "</Correcao>" : "") +
                                        "</MensagemRetorno>";
                    }
                    resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarNfseFaixaResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" +
                                    sResposta + "</ListaMensagemRetorno></ConsultarNfseFaixaResposta>";
                }
            }
            catch (Exception erro)
            {
                Log.WriteLine("Nota com erro 2: catch: " + erro.Message);

                resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ConsultarNfseFaixaResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>" +
                            "E99" + "</Codigo><Mensagem>" + "Erro de exceção no plugin_fortaleza" + "</Mensagem><Correcao>" + erro.Message +
                            "</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseFaixaResposta>";
            }

            Log.WriteLine("RESPOSTA convertida\r\n" + resposta);

            if (gsNumeroNota != "")
                GravaXmlPrefeitura.GravaXmlPrefeituraConsulta(envio.ConsultarNfseFaixaEnvio.Prestador.CpfCnpj.Item, gsNumeroNota, gsXmlPrefeitura);
        }

        /// <summary>
        /// Cancels one note by building the request text directly rather than serializing it. The
        /// request carries the CNPJ/CPF and municipal registration from the note identification,
        /// and no cancellation code. The note number is shortened by retornaNumeroNfse whatever the
        /// CNPJ's numeroNotaPrefeitura flag says. ConverteCancelarNfseRespostaOrig rewrites the
        /// reply.
        /// </summary>
        public void BeltaroCancelarNfse(BeltaroCancelarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_fortaleza BeltaroCancelarNfse " + VERSAO);

            // The envelope uses the cancellation service namespace, while Cnpj and
            // InscricaoMunicipal redeclare the types namespace on themselves.
            string sEnvio = "<?xml version=\"1.0\"?><CancelarNfseEnvio xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.ginfes.com.br/servico_cancelar_nfse_envio\"><Prestador><Cnpj xmlns=\"http://www.ginfes.com.br/tipos\">" + envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item +
                        "</Cnpj><InscricaoMunicipal xmlns=\"http://www.ginfes.com.br/tipos\">" + envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal + "</InscricaoMunicipal></Prestador><NumeroNfse>" +
                        retornaNumeroNfse(envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero) + "</NumeroNfse></CancelarNfseEnvio>";

            Log.WriteLine("ENVIO convertido\r\n" + sEnvio);

            XmlDocument xmlEnvio = new XmlDocument();
            xmlEnvio.LoadXml(sEnvio);

            if (certificado != null)
            {
                // NumeroNfse is passed as the element argument. sEnvio is replaced only inside
                // this block, so without a certificate the original hand-built string is sent
                // unchanged.
                AssinadorXml.AssinaXML(certificado, "NumeroNfse", null, null, ref xmlEnvio);
                sEnvio = xmlEnvio.OuterXml;
            }

            Log.WriteLine("ENVIO assinado\r\n" + sEnvio);

            string sResposta = "";
            if (envio.Ambiente.Equals("p"))
            {
                proxy_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxy_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.CancelarNfse(sEnvio);
            }
            else
            {
                proxyh_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxyh_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.CancelarNfse(sEnvio);
            }
            gsXmlPrefeitura = sResposta;
            gsNumeroNota = "";

            Log.WriteLine("RESPOSTA\r\n" + sResposta);

            // On success ConverteCancelarNfseRespostaOrig calls MontaRetCancelamento, which sets
            // gsNumeroNota to the note number from the request; that enables filing below.
            resposta = ConverteCancelarNfseRespostaOrig(sResposta, envio);

            Log.WriteLine("RESPOSTA convertida\r\n" + sResposta);

            // Filed through the cancellation variant of GravaXmlPrefeitura, keyed by the CNPJ/CPF
            // from the cancellation request.
            if (gsNumeroNota != "")
                GravaXmlPrefeitura.GravaXmlPrefeituraCancelamento(envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item, gsNumeroNota, gsXmlPrefeitura);
        }

        /// <summary>
        /// Asks for a lot's processing situation by protocol and returns the city's raw reply text
        /// unchanged. The request is serialized from the lot query object and sent with CABECALHO,
        /// neither signed nor validated. BeltaroEnviarLoteRpsSincrono searches this text for the
        /// literal tags &lt;Situacao&gt; and &lt;/Situacao&gt;, so it only recognises an unprefixed
        /// Situacao element.
        /// </summary>
        private string ConsultarSituacaoLoteRps(nfsetipos.BeltaroConsultarLoteRpsEnvio envio, string url, X509Certificate2 certificado)
        {
            consultar_situacao_lote_rps_envio_v03.ConsultarSituacaoLoteRpsEnvio consultarNovo = new consultar_situacao_lote_rps_envio_v03.ConsultarSituacaoLoteRpsEnvio();
            consultarNovo.Prestador = new consultar_situacao_lote_rps_envio_v03.tcIdentificacaoPrestador();
            consultarNovo.Prestador.Cnpj = envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item;
            consultarNovo.Prestador.InscricaoMunicipal = envio.ConsultarLoteRpsEnvio.Prestador.InscricaoMunicipal;
            consultarNovo.Protocolo = envio.ConsultarLoteRpsEnvio.Protocolo;

            Stream stream = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(consultar_situacao_lote_rps_envio_v03.ConsultarSituacaoLoteRpsEnvio));
            serializer.Serialize(stream, consultarNovo, null);
            stream.Seek(0, SeekOrigin.Begin);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            string sEnvio = System.Text.Encoding.UTF8.GetString(data);

            Log.WriteLine("ENVIO CONSULTA SITUACAO\r\n" + sEnvio);

            string sResposta = "";
            if (envio.Ambiente.Equals("p"))
            {
                proxy_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxy_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarSituacaoLoteRpsV3(CABECALHO, sEnvio);
            }
            else
            {
                proxyh_fortaleza.ServiceGinfesImplServiceService proxyNovo = new proxyh_fortaleza.ServiceGinfesImplServiceService();
                proxyNovo.Url = url;
                if (url.StartsWith("https"))
                    proxyNovo.ClientCertificates.Add(certificado);
                sResposta = proxyNovo.ConsultarSituacaoLoteRpsV3(CABECALHO, sEnvio);
            }

            Log.WriteLine("RESPOSTA CONSULTA SITUACAO\r\n" + sResposta);

            return sResposta;
        }

        #region METODOS CONVERSAO DE MODELO

        // Conversão ENVIO
        private enviar_lote_rps_envio_v03.EnviarLoteRpsEnvio ConverteEnviarLoteRpsEnvio(nfsetipos.BeltaroEnviarLoteRpsEnvio envio)
        {
            // Copies the lot header, then each RPS, into the v03 shape. The loop runs over
            // QuantidadeRps, not over the length of the source ListaRps. QuantidadeRps must not
            // exceed the number of source entries, and entries beyond it are not sent.
            EnviarLoteRpsEnvio beltaroEnv = envio.EnviarLoteRpsEnvio;
            enviar_lote_rps_envio_v03.EnviarLoteRpsEnvio dest = new enviar_lote_rps_envio_v03.EnviarLoteRpsEnvio();
            dest.LoteRps = new enviar_lote_rps_envio_v03.tcLoteRps();
            dest.LoteRps.Id = beltaroEnv.LoteRps.Id;
            dest.LoteRps.NumeroLote = beltaroEnv.LoteRps.NumeroLote;
            dest.LoteRps.Cnpj = beltaroEnv.LoteRps.CpfCnpj.Item;
            dest.LoteRps.InscricaoMunicipal = beltaroEnv.LoteRps.InscricaoMunicipal;
            dest.LoteRps.QuantidadeRps = beltaroEnv.LoteRps.QuantidadeRps;
            dest.LoteRps.ListaRps = new enviar_lote_rps_envio_v03.tcRps[dest.LoteRps.QuantidadeRps];
            for (int i = 0; i < dest.LoteRps.QuantidadeRps; i++)
            {
                dest.LoteRps.ListaRps[i] = new enviar_lote_rps_envio_v03.tcRps();
                dest.LoteRps.ListaRps[i].InfRps = new enviar_lote_rps_envio_v03.tcInfRps();
                enviar_lote_rps_envio_v03.tcInfRps finf = dest.LoteRps.ListaRps[i].InfRps;
                tcInfRps oinf = beltaroEnv.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico.Rps;
                tcInfDeclaracaoPrestacaoServico oifs = beltaroEnv.LoteRps.ListaRps[i].InfDeclaracaoPrestacaoServico;
                finf.Servico = new enviar_lote_rps_envio_v03.tcDadosServico();
                enviar_lote_rps_envio_v03.tcDadosServico fsrv = finf.Servico;
                tcDadosServico osrv = oifs.Servico;
                finf.Id = oinf.Id;
                finf.IdentificacaoRps = new enviar_lote_rps_envio_v03.tcIdentificacaoRps();
                finf.IdentificacaoRps.Numero = oinf.IdentificacaoRps.Numero;
                finf.IdentificacaoRps.Serie = oinf.IdentificacaoRps.Serie;
                finf.IdentificacaoRps.Tipo = oinf.IdentificacaoRps.Tipo;
                finf.DataEmissao = oinf.DataEmissao;

                // Regra Natureza Operação
                int codMunicipioPrestador = envio.ComplementoLote.DadosPrestador.Endereco.CodigoMunicipio;
                int codMunicipioPrestacao = oifs.Servico.CodigoMunicipio;
                // NaturezaOperacao is derived from ExigibilidadeISS and where the service is
                // rendered. With ExigibilidadeISS 1, matching municipality codes for prestador and
                // service give 1 and different codes give 2. Any other ExigibilidadeISS starts at
                // 1 and may be replaced by the switch below. The prestador municipality comes from
                // ComplementoLote, not from the RPS.
                if (codMunicipioPrestador == codMunicipioPrestacao && osrv.ExigibilidadeISS == 1)
                {
                    finf.NaturezaOperacao = 1;
                }
                else if (codMunicipioPrestador != codMunicipioPrestacao && osrv.ExigibilidadeISS == 1)
                {
                    finf.NaturezaOperacao = 2;
                }
                else
                {
                    finf.NaturezaOperacao = 1;
                }

                // Remaps the remaining ExigibilidadeISS values: 2 to 7, 3 to 3, 5 to 4, 6 to 5 and
                // 7 to 6. Values 1 and 4, or any unlisted value, keep the result of the if chain
                // above. For example, ExigibilidadeISS 4 is sent as NaturezaOperacao 1.
                switch (osrv.ExigibilidadeISS)
                {
                    case 2:
                        finf.NaturezaOperacao = 7;
                        break;
                    case 3:
                        finf.NaturezaOperacao = 3;
                        break;
                    case 5:
                        finf.NaturezaOperacao = 4;
                        break;
                    case 6:
                        finf.NaturezaOperacao = 5;
                        break;
                    case 7:
                        finf.NaturezaOperacao = 6;
                        break;
                }

                finf.RegimeEspecialTributacaoSpecified = oifs.RegimeEspecialTributacaoSpecified;
                finf.RegimeEspecialTributacao = oifs.RegimeEspecialTributacao;
                finf.OptanteSimplesNacional = oifs.OptanteSimplesNacional;
                // The v03 field IncentivadorCultural receives the caller's IncentivoFiscal, and
                // Status is copied from the inner Rps.
                finf.IncentivadorCultural = oifs.IncentivoFiscal;
                finf.Status = oinf.Status;
                if (oinf.RpsSubstituido != null)
                {
                    finf.RpsSubstituido = new enviar_lote_rps_envio_v03.tcIdentificacaoRps();
                    finf.RpsSubstituido.Numero = oinf.RpsSubstituido.Numero;
                    finf.RpsSubstituido.Serie = oinf.RpsSubstituido.Serie;
                    finf.RpsSubstituido.Tipo = oinf.RpsSubstituido.Tipo;
                }
                fsrv.Valores = new enviar_lote_rps_envio_v03.tcValores();
                enviar_lote_rps_envio_v03.tcValores fvls = fsrv.Valores;
                tcValoresDeclaracaoServico ovls = osrv.Valores;
                fvls.ValorServicos = ovls.ValorServicos;
                fvls.ValorDeducoes = ovls.ValorDeducoes;
                fvls.ValorDeducoesSpecified = ovls.ValorDeducoesSpecified;
                fvls.ValorPis = ovls.ValorPis;
                fvls.ValorPisSpecified = ovls.ValorPisSpecified;
                fvls.ValorCofins = ovls.ValorCofins;
                fvls.ValorCofinsSpecified = ovls.ValorCofinsSpecified;
                fvls.ValorInss = ovls.ValorInss;
                fvls.ValorInssSpecified = ovls.ValorInssSpecified;
                fvls.ValorIr = ovls.ValorIr;
                fvls.ValorIrSpecified = ovls.ValorIrSpecified;
                fvls.ValorCsll = ovls.ValorCsll;
                fvls.ValorCsllSpecified = ovls.ValorCsllSpecified;
                fsrv.Valores.IssRetido = osrv.IssRetido;
                fvls.ValorIss = ovls.ValorIss;
                fvls.ValorIssSpecified = ovls.ValorIssSpecified;
                fvls.OutrasRetencoes = ovls.OutrasRetencoes;
                fvls.OutrasRetencoesSpecified = ovls.OutrasRetencoesSpecified;
                fvls.BaseCalculoSpecified = true;

                // BaseCalculo is always marked present and computed rather than copied. It is
                // ValorServicos minus deductions and the unconditional discount, each subtracted
                // only when its Specified flag is true. Example: services 1000, deductions 100 and
                // unconditional discount 50, both specified, give 850; with deductions not
                // specified it gives 950. ValorIss is copied, not recalculated from this base.
                fvls.BaseCalculo = ovls.ValorServicos;
                if (ovls.ValorDeducoesSpecified)
                {
                    fvls.BaseCalculo -= ovls.ValorDeducoes;
                }
                if (ovls.DescontoIncondicionadoSpecified)
                {
                    fvls.BaseCalculo -= ovls.DescontoIncondicionado;
                }

                // The caller's rate is divided by 100 before sending. The reverse mapping in
                // ConverteNfse does not multiply it back and only clears AliquotaSpecified.
                fvls.Aliquota = ovls.Aliquota / 100;
                fvls.AliquotaSpecified = ovls.AliquotaSpecified;
                
                // With IssRetido 1, the withheld ISS equals the copied ValorIss and is marked
                // present. Any other value sends it as 0 and not present, which also keeps it out
                // of the net value below.
                if (osrv.IssRetido == 1)
                {
                    fvls.ValorIssRetidoSpecified = true;
                    fvls.ValorIssRetido = fvls.ValorIss;
                }
                else
                {
                    fvls.ValorIssRetidoSpecified = false;
                    fvls.ValorIssRetido = 0;
                }
                fvls.ValorLiquidoNfseSpecified = true;
                // The net value starts from ValorServicos minus withheld ISS. It then subtracts
                // each federal tax, other withholdings and both discounts, each only when its
                // Specified flag is true. Example: services 1000, IssRetido 1 with ValorIss 50,
                // PIS 7 specified, and conditional discount 20 specified give 1000 - 50 - 7 - 20 =
                // 923.
                fvls.ValorLiquidoNfse = ovls.ValorServicos - fvls.ValorIssRetido;
                if (ovls.ValorPisSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.ValorPis;
                }
                if (ovls.ValorCofinsSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.ValorCofins;
                }
                if (ovls.ValorInssSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.ValorInss;
                }
                if (ovls.ValorIrSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.ValorIr;
                }
                if (ovls.ValorCsllSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.ValorCsll;
                }
                if (ovls.OutrasRetencoesSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.OutrasRetencoes;
                }
                if (ovls.DescontoIncondicionadoSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.DescontoIncondicionado;
                }
                if (ovls.DescontoCondicionadoSpecified)
                {
                    fvls.ValorLiquidoNfse -= ovls.DescontoCondicionado;
                }
                fvls.DescontoCondicionado = ovls.DescontoCondicionado;
                fvls.DescontoCondicionadoSpecified = ovls.DescontoCondicionadoSpecified;
                fvls.DescontoIncondicionado = ovls.DescontoIncondicionado;
                fvls.DescontoIncondicionadoSpecified = ovls.DescontoIncondicionadoSpecified;

                fsrv.ItemListaServico = osrv.ItemListaServico;
                fsrv.CodigoCnae = osrv.CodigoCnae;
                fsrv.CodigoCnaeSpecified = osrv.CodigoCnaeSpecified;
                fsrv.CodigoTributacaoMunicipio = osrv.CodigoTributacaoMunicipio;
                fsrv.Discriminacao = osrv.Discriminacao;
                fsrv.CodigoMunicipio = osrv.CodigoMunicipio;

                // The RPS prestador comes from the declaration's own Prestador, not from the lot
                // header, and only its CNPJ/CPF value goes into the Cnpj field.
                finf.Prestador = new enviar_lote_rps_envio_v03.tcIdentificacaoPrestador();
                finf.Prestador.Cnpj = oifs.Prestador.CpfCnpj.Item;
                finf.Prestador.InscricaoMunicipal = oifs.Prestador.InscricaoMunicipal;

                // A Tomador object is always created, even when the source has none, and is only
                // filled when the source Tomador exists.
                finf.Tomador = new enviar_lote_rps_envio_v03.tcDadosTomador();
                if (oifs.Tomador != null)
                {
                    enviar_lote_rps_envio_v03.tcDadosTomador ftoma = finf.Tomador;
                    tcDadosTomador otoma = oifs.Tomador;
                    if (otoma.IdentificacaoTomador != null)
                    {
                        ftoma.IdentificacaoTomador = new enviar_lote_rps_envio_v03.tcIdentificacaoTomador();
                        if (otoma.IdentificacaoTomador.CpfCnpj != null) {
                            ftoma.IdentificacaoTomador.CpfCnpj = new enviar_lote_rps_envio_v03.tcCpfCnpj();
                            // Any source choice other than Cnpj is sent as Cpf.
                            ftoma.IdentificacaoTomador.CpfCnpj.ItemElementName = otoma.IdentificacaoTomador.CpfCnpj.ItemElementName == ItemChoiceType.Cnpj ? enviar_lote_rps_envio_v03.ItemChoiceType.Cnpj : enviar_lote_rps_envio_v03.ItemChoiceType.Cpf;
                            ftoma.IdentificacaoTomador.CpfCnpj.Item = otoma.IdentificacaoTomador.CpfCnpj.Item;
                        }
                        if (otoma.IdentificacaoTomador.InscricaoMunicipal != null) 
                            ftoma.IdentificacaoTomador.InscricaoMunicipal = otoma.IdentificacaoTomador.InscricaoMunicipal;
                    }
                    if (otoma.RazaoSocial != null)
                        ftoma.RazaoSocial = otoma.RazaoSocial;
                    if (otoma.Endereco != null)
                    {
                        ftoma.Endereco = new enviar_lote_rps_envio_v03.tcEndereco();
                        if (otoma.Endereco.Endereco != null)
                            ftoma.Endereco.Endereco = otoma.Endereco.Endereco;
                        if (otoma.Endereco.Numero != null)
                            ftoma.Endereco.Numero = otoma.Endereco.Numero;
                        if (otoma.Endereco.Complemento != null)
                            ftoma.Endereco.Complemento = otoma.Endereco.Complemento;
                        if (otoma.Endereco.Bairro != null)
                            ftoma.Endereco.Bairro = otoma.Endereco.Bairro;
                        // The municipality is copied only when positive, and its Specified flag is
                        // then taken from the source rather than forced true.
                        if (otoma.Endereco.CodigoMunicipio > 0)
                        {
                            ftoma.Endereco.CodigoMunicipioSpecified = otoma.Endereco.CodigoMunicipioSpecified;
                            ftoma.Endereco.CodigoMunicipio = otoma.Endereco.CodigoMunicipio;
                        }
                        if (otoma.Endereco.Uf != null)
                            ftoma.Endereco.Uf = otoma.Endereco.Uf;
                        // Cep is parsed with int.Parse, so it must contain digits only. A
                        // formatted value such as 12345-678, or an empty string, throws
                        // FormatException. Conversion runs before the try in BeltaroEnviarLoteRps,
                        // so that exception reaches the host. Leading zeros are lost in the int.
                        if (otoma.Endereco.Cep != null)
                        {
                            ftoma.Endereco.CepSpecified = true;
                            ftoma.Endereco.Cep = int.Parse(otoma.Endereco.Cep);
                        }
                    }
                    if (otoma.Contato != null)
                    {
                        ftoma.Contato = new enviar_lote_rps_envio_v03.tcContato();
                        if (otoma.Contato.Telefone != null)
                            ftoma.Contato.Telefone = otoma.Contato.Telefone;
                        if (otoma.Contato.Email != null)
                            ftoma.Contato.Email = otoma.Contato.Email;
                    }
                }
                // No intermediary is sent, whatever the source holds.
                finf.IntermediarioServico = null;
            }

            return dest;
        }

        private nfsetipos.EnviarLoteRpsResposta ConverteEnviarLoteRpsResposta(enviar_lote_rps_resposta_v03.EnviarLoteRpsResposta orig)
        {
            nfsetipos.EnviarLoteRpsResposta dest = new nfsetipos.EnviarLoteRpsResposta();
            dest.Items = new object[1];
            dest.ItemsElementName = new nfsetipos.ItemsChoiceType3[1];

            // For a message list, Items[0] becomes a new ListaMensagemRetorno, which
            // ConverteListaMensagemRetorno fills from the v03 reply.
            if (orig.ItemElementName == enviar_lote_rps_resposta_v03.ItemChoiceType.ListaMensagemRetorno)
            {
                dest.ItemsElementName[0] = nfsetipos.ItemsChoiceType3.ListaMensagemRetorno;
                dest.Items[0] = new nfsetipos.ListaMensagemRetorno();
                ConverteListaMensagemRetorno((enviar_lote_rps_resposta_v03.ListaMensagemRetorno)orig.Item, (nfsetipos.ListaMensagemRetorno)dest.Items[0]);
            }
            else
            {
            }
            return dest;
        }

        /// <summary>
        /// Only the CNPJ/CPF value is copied into Cnpj; the choice between CPF and CNPJ is not
        /// carried over.
        /// </summary>
        public consultar_lote_rps_envio_v03.ConsultarLoteRpsEnvio ConverteConsultarLoteRpsEnvio(nfsetipos.ConsultarLoteRpsEnvio orig)
        {
            consultar_lote_rps_envio_v03.ConsultarLoteRpsEnvio dest = new consultar_lote_rps_envio_v03.ConsultarLoteRpsEnvio();
            dest.Prestador = new consultar_lote_rps_envio_v03.tcIdentificacaoPrestador();
            dest.Prestador.Cnpj = orig.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.Prestador.InscricaoMunicipal;
            dest.Protocolo = orig.Protocolo;

            return dest;
        }

        public nfsetipos.ConsultarLoteRpsResposta ConverteConsultarLoteRpsResposta(consultar_lote_rps_resposta_v03.ConsultarLoteRpsResposta orig)
        {
            nfsetipos.ConsultarLoteRpsResposta dest = new nfsetipos.ConsultarLoteRpsResposta();
            return dest;
        }

        public consultar_nfse_rps_envio_v03.ConsultarNfseRpsEnvio ConverteConsultarNfseRpsEnvio(nfsetipos.ConsultarNfseRpsEnvio orig)
        {
            consultar_nfse_rps_envio_v03.ConsultarNfseRpsEnvio dest = new consultar_nfse_rps_envio_v03.ConsultarNfseRpsEnvio();
            dest.Prestador = new consultar_nfse_rps_envio_v03.tcIdentificacaoPrestador();
            dest.Prestador.Cnpj = orig.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.Prestador.InscricaoMunicipal;
            dest.IdentificacaoRps = new consultar_nfse_rps_envio_v03.tcIdentificacaoRps();
            dest.IdentificacaoRps.Numero = orig.IdentificacaoRps.Numero;
            dest.IdentificacaoRps.Serie = orig.IdentificacaoRps.Serie;
            dest.IdentificacaoRps.Tipo = orig.IdentificacaoRps.Tipo;

            return dest;
        }

        public nfsetipos.ConsultarNfseRpsResposta ConverteConsultarNfseRpsResposta(consultar_nfse_rps_resposta_v03.ConsultarNfseRpsResposta orig)
        {
            nfsetipos.ConsultarNfseRpsResposta dest = new nfsetipos.ConsultarNfseRpsResposta();
            return dest;
        }

        /// <summary>
        /// Only the initial number of the requested range is sent, passed through
        /// retornaNumeroNfse.
        /// </summary>
        public consultar_nfse_envio_v03.ConsultarNfseEnvio ConverteConsultarNfseEnvio(nfsetipos.ConsultarNfseFaixaEnvio orig)
        {
            consultar_nfse_envio_v03.ConsultarNfseEnvio dest = new consultar_nfse_envio_v03.ConsultarNfseEnvio();
            dest.Prestador = new consultar_nfse_envio_v03.tcIdentificacaoPrestador();
            dest.Prestador.Cnpj = orig.Prestador.CpfCnpj.Item;
            dest.Prestador.InscricaoMunicipal = orig.Prestador.InscricaoMunicipal;
            dest.NumeroNfse = retornaNumeroNfse(orig.Faixa.NumeroNfseInicial);
            return dest;
        }

        public nfsetipos.ConsultarNfseFaixaResposta ConverteConsultarNfseResposta(consultar_nfse_resposta_v03.ConsultarNfseResposta orig)
        {
            nfsetipos.ConsultarNfseFaixaResposta dest = new nfsetipos.ConsultarNfseFaixaResposta();
            return dest;
        }

        public cancelar_nfse_envio_v03.CancelarNfseEnvio ConverteCancelarNfseEnvio(nfsetipos.CancelarNfseEnvio orig)
        {
            cancelar_nfse_envio_v03.CancelarNfseEnvio dest = new cancelar_nfse_envio_v03.CancelarNfseEnvio();
            dest.Pedido = new cancelar_nfse_envio_v03.tcPedidoCancelamento();
            dest.Pedido.InfPedidoCancelamento = new cancelar_nfse_envio_v03.tcInfPedidoCancelamento();
            dest.Pedido.InfPedidoCancelamento.Id = orig.Pedido.InfPedidoCancelamento.Id;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse = new cancelar_nfse_envio_v03.tcIdentificacaoNfse();
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Cnpj = orig.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item;
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal = orig.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal;
            // The note number is shortened by retornaNumeroNfse, and CodigoCancelamento is sent as
            // its ToString text.
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero = retornaNumeroNfse(orig.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero);
            dest.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio = orig.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio;
            dest.Pedido.InfPedidoCancelamento.CodigoCancelamento = orig.Pedido.InfPedidoCancelamento.CodigoCancelamento.ToString();

            return dest;
        }

        public nfsetipos.CancelarNfseResposta ConverteCancelarNfseResposta(cancelar_nfse_resposta_v03.CancelarNfseResposta orig)
        {
            nfsetipos.CancelarNfseResposta dest = new nfsetipos.CancelarNfseResposta();
            return dest;
        }

        // METODOS AUXILIARES
        private void ConverteListaMensagemRetorno(enviar_lote_rps_resposta_v03.ListaMensagemRetorno orig, nfsetipos.ListaMensagemRetorno dest)
        {
            // A null or empty source list leaves dest.MensagemRetorno as it was. Otherwise one
            // tcMensagemRetorno is created per source message, copying code, message and
            // correction.
            if (orig.MensagemRetorno == null || orig.MensagemRetorno.Length == 0) return;
            dest.MensagemRetorno = new nfsetipos.tcMensagemRetorno[orig.MensagemRetorno.Length];
            for (int i = 0; i < orig.MensagemRetorno.Length; i++)
            {
                dest.MensagemRetorno[i] = new nfsetipos.tcMensagemRetorno();
                dest.MensagemRetorno[i].Codigo = orig.MensagemRetorno[i].Codigo;
                dest.MensagemRetorno[i].Mensagem = orig.MensagemRetorno[i].Mensagem;
                dest.MensagemRetorno[i].Correcao = orig.MensagemRetorno[i].Correcao;
            }
        }

        /// <summary>
        /// Copies a v03 lot-query note into the caller's tcInfNfse. Most Specified flags on amounts
        /// are cleared, leaving ValorServicos, the net value and IssRetido as the amounts carried
        /// over. Provider address, generating body, RPS identification, prestador, tomador and
        /// intermediary are copied when present.
        /// </summary>
        private void ConverteNfse(consultar_lote_rps_resposta_v03.tcInfNfse nfseOrig, nfsetipos.tcInfNfse nfseDest)
        {
            nfseDest.Id = nfseOrig.Id;
            nfseDest.Numero = nfseOrig.Numero;
            nfseDest.CodigoVerificacao = nfseOrig.CodigoVerificacao;
            nfseDest.DataEmissao = nfseOrig.DataEmissao;
            nfseDest.NfseSubstituida = null;
            nfseDest.OutrasInformacoes = null;
            if (nfseOrig.Servico != null && nfseOrig.Servico.Valores != null)
            {
                nfseDest.ValoresNfse = new nfsetipos.tcValoresNfse();
                nfseDest.ValoresNfse.BaseCalculoSpecified = false;
                nfseDest.ValoresNfse.AliquotaSpecified = false;
                nfseDest.ValoresNfse.ValorIssSpecified = false;
                // Each tax is subtracted only when its Specified flag is true.
                nfseDest.ValoresNfse.ValorLiquidoNfse = nfseOrig.Servico.Valores.ValorServicos - (nfseOrig.Servico.Valores.ValorPisSpecified ? nfseOrig.Servico.Valores.ValorPis : 0) - (nfseOrig.Servico.Valores.ValorCofinsSpecified ? nfseOrig.Servico.Valores.ValorCofins : 0) - (nfseOrig.Servico.Valores.ValorInssSpecified ? nfseOrig.Servico.Valores.ValorInss : 0) - (nfseOrig.Servico.Valores.ValorIrSpecified ? nfseOrig.Servico.Valores.ValorIr : 0) - (nfseOrig.Servico.Valores.ValorCsllSpecified ? nfseOrig.Servico.Valores.ValorCsll : 0);
            }
            nfseDest.ValorCreditoSpecified = false;
            if (nfseOrig.PrestadorServico != null && nfseOrig.PrestadorServico.Endereco != null)
            {
                nfseDest.EnderecoPrestadorServico = new nfsetipos.tcEndereco();
                nfseDest.EnderecoPrestadorServico.Endereco = nfseOrig.PrestadorServico.Endereco.Endereco;
                nfseDest.EnderecoPrestadorServico.Numero = nfseOrig.PrestadorServico.Endereco.Numero;
                nfseDest.EnderecoPrestadorServico.Complemento = nfseOrig.PrestadorServico.Endereco.Complemento;
                nfseDest.EnderecoPrestadorServico.Bairro = nfseOrig.PrestadorServico.Endereco.Bairro;
                nfseDest.EnderecoPrestadorServico.CodigoMunicipioSpecified = nfseOrig.PrestadorServico.Endereco.CodigoMunicipioSpecified;
                nfseDest.EnderecoPrestadorServico.CodigoMunicipio = nfseOrig.PrestadorServico.Endereco.CodigoMunicipio;
                nfseDest.EnderecoPrestadorServico.Uf = nfseOrig.PrestadorServico.Endereco.Uf;
                nfseDest.EnderecoPrestadorServico.CodigoPaisSpecified = false;
                nfseDest.EnderecoPrestadorServico.Cep = nfseOrig.PrestadorServico.Endereco.Cep.ToString();
            }

            if (nfseOrig.OrgaoGerador != null)
            {
                nfseDest.OrgaoGerador = new nfsetipos.tcIdentificacaoOrgaoGerador();
                nfseDest.OrgaoGerador.CodigoMunicipio = nfseOrig.OrgaoGerador.CodigoMunicipio;
                nfseDest.OrgaoGerador.Uf = nfseOrig.OrgaoGerador.Uf;
            }

            // Informação de serviço (essa parte toda incluiria na INFDECLARACAOPRESTACAOSERVICO)
            nfseDest.DeclaracaoPrestacaoServico = new nfsetipos.tcDeclaracaoPrestacaoServico();
            nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico = new nfsetipos.tcInfDeclaracaoPrestacaoServico();
            nfsetipos.tcInfDeclaracaoPrestacaoServico dest = nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;
            dest.Rps = new nfsetipos.tcInfRps();
            if (nfseOrig.IdentificacaoRps != null)
            {
                dest.Rps.IdentificacaoRps = new nfsetipos.tcIdentificacaoRps();
                dest.Rps.IdentificacaoRps.Numero = nfseOrig.IdentificacaoRps.Numero;
                dest.Rps.IdentificacaoRps.Serie = nfseOrig.IdentificacaoRps.Serie;
                dest.Rps.IdentificacaoRps.Tipo = nfseOrig.IdentificacaoRps.Tipo;
            }
            dest.Rps.DataEmissao = nfseOrig.DataEmissaoRps;
            // Status is always 1 and RpsSubstituido is cleared, whatever the source note held.
            dest.Rps.Status = 1;
            dest.Rps.RpsSubstituido = null;
            dest.Competencia = nfseOrig.Competencia;
            dest.Servico = new nfsetipos.tcDadosServico();
            consultar_lote_rps_resposta_v03.tcDadosServico s = nfseOrig.Servico;
            nfsetipos.tcDadosServico d = dest.Servico;
            if (s.Valores != null)
            {
                dest.Servico.Valores = new nfsetipos.tcValoresDeclaracaoServico();

                consultar_lote_rps_resposta_v03.tcValores vs = s.Valores;
                nfsetipos.tcValoresDeclaracaoServico vd = d.Valores;

                vd.ValorServicos = vs.ValorServicos;
                vd.ValorDeducoesSpecified = false;
                vd.ValorPisSpecified = false;
                vd.ValorCofinsSpecified = false;
                vd.ValorInssSpecified = false;
                vd.ValorIrSpecified = false;
                vd.ValorCsllSpecified = false;
                vd.OutrasRetencoesSpecified = false;
                vd.ValorIssSpecified = false;
                vd.AliquotaSpecified = false;
                vd.DescontoIncondicionadoSpecified = false;
                vd.DescontoCondicionadoSpecified = false;
                d.IssRetido = s.Valores.IssRetido;
            }
            d.ResponsavelRetencaoSpecified = false;
            d.ItemListaServico = s.ItemListaServico;
            d.CodigoCnaeSpecified = s.CodigoCnaeSpecified;
            d.CodigoCnae = s.CodigoCnae;
            d.CodigoTributacaoMunicipio = s.CodigoTributacaoMunicipio;
            d.Discriminacao = s.Discriminacao;
            d.CodigoMunicipio = s.CodigoMunicipio;
            d.CodigoPais = "1058";
            // Reverses the send mapping: NaturezaOperacao 1 and 2 give ExigibilidadeISS 1, 3 gives
            // 3, 4 gives 5, 5 gives 6 and 6 gives 7. Any other value, for example 7, leaves
            // ExigibilidadeISS at its default. As a result, ExigibilidadeISS 2 from the send side
            // does not round-trip.
            switch (nfseOrig.NaturezaOperacao)
            {
                case 1:
                case 2: d.ExigibilidadeISS = 1;
                    break;
                case 3: d.ExigibilidadeISS = 3;
                    break;
                case 4: d.ExigibilidadeISS = 5;
                    break;
                case 5: d.ExigibilidadeISS = 6;
                    break;
                case 6: d.ExigibilidadeISS = 7;
                    break;
            }
            d.MunicipioIncidenciaSpecified = false;
            d.NumeroProcesso = null;
            if (nfseOrig.PrestadorServico != null)
            {
                dest.Prestador = new nfsetipos.tcIdentificacaoPrestador();
                dest.Prestador.CpfCnpj = new nfsetipos.tcCpfCnpj();
                // The prestador is always marked as Cnpj, taken from IdentificacaoPrestador.Cnpj.
                dest.Prestador.CpfCnpj.ItemElementName = nfsetipos.ItemChoiceType.Cnpj;
                dest.Prestador.CpfCnpj.Item = nfseOrig.PrestadorServico.IdentificacaoPrestador.Cnpj;
                dest.Prestador.InscricaoMunicipal = nfseOrig.PrestadorServico.IdentificacaoPrestador.InscricaoMunicipal;
            }
            if (nfseOrig.TomadorServico != null)
            {
                dest.Tomador = new nfsetipos.tcDadosTomador();
                dest.Tomador.IdentificacaoTomador = new nfsetipos.tcIdentificacaoTomador();
                dest.Tomador.IdentificacaoTomador.CpfCnpj = new nfsetipos.tcCpfCnpj();
                dest.Tomador.IdentificacaoTomador.CpfCnpj.ItemElementName = nfseOrig.TomadorServico.IdentificacaoTomador.CpfCnpj.ItemElementName == consultar_lote_rps_resposta_v03.ItemChoiceType.Cnpj ? nfsetipos.ItemChoiceType.Cnpj : nfsetipos.ItemChoiceType.Cpf;
                dest.Tomador.IdentificacaoTomador.CpfCnpj.Item = nfseOrig.TomadorServico.IdentificacaoTomador.CpfCnpj.Item;
                dest.Tomador.IdentificacaoTomador.InscricaoMunicipal = nfseOrig.TomadorServico.IdentificacaoTomador.InscricaoMunicipal;
                dest.Tomador.RazaoSocial = nfseOrig.TomadorServico.RazaoSocial;
                if (nfseOrig.TomadorServico.Endereco != null)
                {
                    dest.Tomador.Endereco = new nfsetipos.tcEndereco();
                    dest.Tomador.Endereco.Endereco = nfseOrig.TomadorServico.Endereco.Endereco;
                    dest.Tomador.Endereco.Numero = nfseOrig.TomadorServico.Endereco.Numero;
                    dest.Tomador.Endereco.Complemento = nfseOrig.TomadorServico.Endereco.Complemento;
                    dest.Tomador.Endereco.Bairro = nfseOrig.TomadorServico.Endereco.Bairro;
                    dest.Tomador.Endereco.CodigoMunicipioSpecified = nfseOrig.TomadorServico.Endereco.CodigoMunicipioSpecified;
                    dest.Tomador.Endereco.CodigoMunicipio = nfseOrig.TomadorServico.Endereco.CodigoMunicipio;
                    dest.Tomador.Endereco.Uf = nfseOrig.TomadorServico.Endereco.Uf;
                    dest.Tomador.Endereco.CodigoPaisSpecified = false;
                    dest.Tomador.Endereco.Cep = nfseOrig.TomadorServico.Endereco.Cep.ToString();
                }
                if (nfseOrig.TomadorServico.Contato != null)
                {
                    dest.Tomador.Contato = new nfsetipos.tcContato();
                    dest.Tomador.Contato.Email = nfseOrig.TomadorServico.Contato.Email;
                    dest.Tomador.Contato.Telefone = nfseOrig.TomadorServico.Contato.Telefone;
                }
            }
            if (nfseOrig.IntermediarioServico != null)
            {
                dest.Intermediario = new nfsetipos.tcDadosIntermediario();
                dest.Intermediario.IdentificacaoIntermediario = new nfsetipos.tcIdentificacaoIntermediario();
                dest.Intermediario.IdentificacaoIntermediario.CpfCnpj = new nfsetipos.tcCpfCnpj();
                dest.Intermediario.IdentificacaoIntermediario.CpfCnpj.ItemElementName = nfseOrig.IntermediarioServico.CpfCnpj.ItemElementName == consultar_lote_rps_resposta_v03.ItemChoiceType.Cnpj ? nfsetipos.ItemChoiceType.Cnpj : nfsetipos.ItemChoiceType.Cpf;
                dest.Intermediario.IdentificacaoIntermediario.CpfCnpj.Item = nfseOrig.IntermediarioServico.CpfCnpj.Item;
                dest.Intermediario.IdentificacaoIntermediario.InscricaoMunicipal = nfseOrig.IntermediarioServico.InscricaoMunicipal;
                dest.Intermediario.RazaoSocial = nfseOrig.IntermediarioServico.RazaoSocial;
            }
            dest.ConstrucaoCivil = null;
            dest.RegimeEspecialTributacaoSpecified = false;
            dest.OptanteSimplesNacional = nfseOrig.OptanteSimplesNacional;
            dest.IncentivoFiscal = nfseOrig.IncentivadorCultural;
        }


        /// <summary>
        /// Returns the reply unchanged when the CNPJ's numeroNotaPrefeitura flag is "s". Otherwise
        /// it rewrites the first Numero found.
        /// </summary>
        public string verificaNumeroNfse(string resp, string cnpj)
        {
            // This flag is read with the same reader that MontaCompNfse and MontaRetCancelamento use.
            if (!CarregaParamNumeroNotaPrefeitura(cnpj))
            {
                //Se o número da nfse for maior do que o suportado, o mesmo será atualizado na tag Numero.
                XmlDocument xmlDocObj = new XmlDocument();
                xmlDocObj.XmlResolver = null;
                xmlDocObj.LoadXml(resp);
                XmlNodeList nListNumeroObj = xmlDocObj.GetElementsByTagName("Numero", "*");
                if (nListNumeroObj != null && nListNumeroObj.Count > 0)
                {
                    string numeroOriginal = nListNumeroObj[0].InnerText;
                    string numeroFormatado = retornaNumeroNfse(numeroOriginal);

                    // The replacement is textual and targets the unprefixed form
                    // <Numero>value</Numero>. Every identical occurrence is replaced, not just the
                    // first, and a prefixed element such as ns:Numero is left as it was. Example:
                    // <Numero>123456789012</Numero> becomes <Numero>56789012</Numero>.
                    resp = resp.Replace("<Numero>" + numeroOriginal + "</Numero>", "<Numero>" + numeroFormatado + "</Numero>");
                }
            }
            return resp;
        }

        /// <summary>
        /// Turns the raw cancellation reply into a CancelarNfseResposta. A Sucesso element whose
        /// text is true in any letter case counts as success; MontaRetCancelamento then builds the
        /// confirmation from the request rather than from the reply. Otherwise the city's messages
        /// are collected, giving an empty list when there are none.
        /// </summary>
        public string ConverteCancelarNfseRespostaOrig(string respPref, BeltaroCancelarNfseEnvio envio)
        {
            string novaResp = "";

            XmlDocument xmlResNfse = new XmlDocument();
            xmlResNfse.XmlResolver = null;
            XmlNodeList elementSucesso = null;

            try
            {
                xmlResNfse.LoadXml(respPref);
                elementSucesso = xmlResNfse.GetElementsByTagName("Sucesso", "*");

                if (elementSucesso != null && elementSucesso.Count > 0 && elementSucesso[0].InnerText.ToUpper().Equals("TRUE"))
                {
                    novaResp = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><CancelarNfseResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" + MontaRetCancelamento(respPref, envio) + "</CancelarNfseResposta>";
                }
                else
                {
                    XmlNodeList nsMensRetorno = xmlResNfse.GetElementsByTagName("MensagemRetorno", "*");

                    string listaMens = "";
                    foreach (XmlNode node in nsMensRetorno)
                    {
                        string cod = node.ChildNodes.Item(0) != null ? node.ChildNodes.Item(0).InnerText : "";
                        string msg = node.ChildNodes.Item(1) != null ? node.ChildNodes.Item(1).InnerText : "";
                        string cor = node.ChildNodes.Item(2) != null ? node.ChildNodes.Item(2).InnerText : "";
                        listaMens += "<MensagemRetorno><Codigo>" + cod + "</Codigo><Mensagem>" + msg + "</Mensagem><Correcao>" + cor +
                                        "</Correcao></MensagemRetorno>";
                    }
                    novaResp = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><CancelarNfseResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno>" +
                                listaMens + "</ListaMensagemRetorno></CancelarNfseResposta>";
                }
            }
            catch
            {
                // Any exception gives a fixed E99 message without the exception text. This covers
                // parsing the reply as well as reading integrador_nfse.xml or shortening the
                // number inside MontaRetCancelamento.
                Log.WriteLine("Nota com erro 2: catch");

                novaResp = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><CancelarNfseResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>" +
                            "E99" + "</Codigo><Mensagem>" + "Erro de exceção no plugin_rpptecnologiaws" + "</Mensagem><Correcao>" + "Verficiar Log do integrador para identificar erro." +
                            "</Correcao></MensagemRetorno></ListaMensagemRetorno></CancelarNfseResposta>";

            }
            return novaResp;
        }

        /// <summary>
        /// Builds the cancellation confirmation from the city's reply instead of the request.
        /// Number, CNPJ, municipal registration, code and time come from the first element of each
        /// name; only CodigoMunicipio comes from the request. xmlns="" takes RetCancelamento and
        /// its unprefixed children out of the default namespace. With no try here, a missing
        /// element makes its index yield null and throws NullReferenceException.
        /// </summary>
        public static string MontaRetCancelamentoV3(string respPrefeitura, BeltaroCancelarNfseEnvio envio)
        {
            XmlDocument xmlDocObj = new XmlDocument();
            xmlDocObj.XmlResolver = null;
            xmlDocObj.LoadXml(respPrefeitura);
            XmlNodeList nListCnpj = xmlDocObj.GetElementsByTagName("Cnpj", "*");
            XmlNodeList nListDataHora = xmlDocObj.GetElementsByTagName("DataHora", "*");
            XmlNodeList nListNumero = xmlDocObj.GetElementsByTagName("Numero", "*");
            XmlNodeList nListInsMun = xmlDocObj.GetElementsByTagName("InscricaoMunicipal", "*");
            XmlNodeList nListCodigo = xmlDocObj.GetElementsByTagName("CodigoCancelamento", "*");

            string confirmacao = "<RetCancelamento xmlns=\"\"><NfseCancelamento versao=\"2.01\"><Confirmacao><Pedido><InfPedidoCancelamento><IdentificacaoNfse><Numero>" + nListNumero[0].InnerText + "</Numero>" +
            "<CpfCnpj><Cnpj>" + nListCnpj[0].InnerText + "</Cnpj></CpfCnpj><InscricaoMunicipal>" + nListInsMun[0].InnerText + "</InscricaoMunicipal>" +
            "<CodigoMunicipio>" + envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio.ToString() + "</CodigoMunicipio>" +
            "</IdentificacaoNfse><CodigoCancelamento>" + nListCodigo[0].InnerText + "</CodigoCancelamento></InfPedidoCancelamento></Pedido><DataHora>" + nListDataHora[0].InnerText + "</DataHora></Confirmacao></NfseCancelamento></RetCancelamento>";
            return confirmacao;
        }

        /// <summary>
        /// Builds the confirmation from the request. The number is shortened unless the CNPJ's flag
        /// is "s", and CodigoCancelamento is always 2 regardless of the code requested. DataHora is
        /// the local clock at build time in yyyy-MM-ddTHH:mm:ss form, where T is copied literally.
        /// RetCancelamento has no xmlns, so it inherits the namespace of the enclosing
        /// CancelarNfseResposta.
        /// </summary>
        public string MontaRetCancelamento(string respPrefeitura, BeltaroCancelarNfseEnvio envio)
        {
            string numeroNfse = envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero;
            string cnpj = envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item;
            string data = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            string numeroNfseFormatado = "";

            if (!CarregaParamNumeroNotaPrefeitura(cnpj))
            {
                numeroNfseFormatado = retornaNumeroNfse(numeroNfse);
            }
            else
                numeroNfseFormatado = numeroNfse;

            // The number is stored as the caller sent it, so that BeltaroCancelarNfse can file the
            // city's raw reply under it.
            gsNumeroNota = numeroNfse;

            string confirmacao = "<RetCancelamento><NfseCancelamento versao=\"2.01\"><Confirmacao><Pedido><InfPedidoCancelamento><IdentificacaoNfse><Numero>" + numeroNfseFormatado + "</Numero>" +
            "<CpfCnpj><Cnpj>" + cnpj + "</Cnpj></CpfCnpj><InscricaoMunicipal>" + envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal + "</InscricaoMunicipal>" +
            "<CodigoMunicipio>" + envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio.ToString() + "</CodigoMunicipio>" +
            "</IdentificacaoNfse><CodigoCancelamento>2</CodigoCancelamento></InfPedidoCancelamento></Pedido><DataHora>" + data + "</DataHora></Confirmacao></NfseCancelamento></RetCancelamento>";
            return confirmacao;
        }

        /// <summary>
        /// Builds one CompNfse from a note reply by reading the first occurrence of each needed
        /// element anywhere in the document. Numero and CodigoVerificacao must exist; otherwise
        /// indexing yields null and a NullReferenceException reaches the caller's catch. Other
        /// parts fall back to defaults.
        /// </summary>
        public string MontaCompNfse(string respPrefeitura, string cnpj)
        {
            XmlDocument xmlDocObj = new XmlDocument();
            xmlDocObj.XmlResolver = null;
            xmlDocObj.LoadXml(respPrefeitura);
            XmlNodeList nListNumero = xmlDocObj.GetElementsByTagName("Numero", "*");
            XmlNodeList nListIdentRps = xmlDocObj.GetElementsByTagName("IdentificacaoRps", "*");
            XmlNodeList nListInfDecl = xmlDocObj.GetElementsByTagName("InfDeclaracaoPrestacaoServico", "*");
            XmlNodeList nListDtEmissaoRps = xmlDocObj.GetElementsByTagName("DataEmissaoRps", "*");
            XmlNodeList nListOptanteSN = xmlDocObj.GetElementsByTagName("OptanteSimplesNacional", "*");
            XmlNodeList nListNfseSub = xmlDocObj.GetElementsByTagName("NfseSubstituidora", "*");

            // IdentificacaoRps children are read by position as number, series and type. LoadXml
            // drops insignificant whitespace, so the positions count only real child nodes. Fewer
            // than three children make the indexer return null and throw.
            string numIdRps = nListIdentRps != null && nListIdentRps.Count > 0 ? nListIdentRps[0].ChildNodes[0].InnerText : "";
            string serIdRps = nListIdentRps != null && nListIdentRps.Count > 0 ? nListIdentRps[0].ChildNodes[1].InnerText : "";
            string tipIdRps = nListIdentRps != null && nListIdentRps.Count > 0 ? nListIdentRps[0].ChildNodes[2].InnerText : "";
            string dataComp = "";
            string numeroNfseFormatado = "";

            // The test is negated: the number is shortened only when the flag is not "s", as
            // MontaRetCancelamento does.
            if (!CarregaParamNumeroNotaPrefeitura(cnpj))
            {
                numeroNfseFormatado = retornaNumeroNfse(nListNumero[0].InnerText);
            }
            else
                numeroNfseFormatado = nListNumero[0].InnerText;

            // The unshortened number is kept because the Beltaro query methods use it afterwards
            // to store the city's raw reply. Each of them clears it once the city has replied.
            gsNumeroNota = nListNumero[0].InnerText;

            if (nListInfDecl != null && nListInfDecl.Count > 0)
            {
                // The competence date is the second child of the first
                // InfDeclaracaoPrestacaoServico. DataEmissaoRps is used only when that element is
                // absent.
                dataComp = nListInfDecl[0].ChildNodes[1].InnerText;
            }
            else if (nListDtEmissaoRps != null && nListDtEmissaoRps.Count > 0)
            {
                dataComp = nListDtEmissaoRps[0].InnerText;
            }

            // IncentivoFiscal is always sent as 2, whatever the reply says.
            string incentivoFiscal = "2";


            XmlNodeList nListDtEmissao = xmlDocObj.GetElementsByTagName("DataEmissao", "*");
            XmlNodeList nListCodVer = xmlDocObj.GetElementsByTagName("CodigoVerificacao", "*");
            string dataHora = "";
            if (nListDtEmissao != null && nListDtEmissao.Count > 0) dataHora = nListDtEmissao[0].InnerText;
            // A timestamp of 16 to 18 characters gets ":00" appended, so yyyy-MM-ddTHH:mm becomes
            // the 19-character form with seconds. Shorter or longer values pass unchanged.
            if (dataHora.Length > 15 && dataHora.Length < 19)
                dataHora += ":00";

            // The competence date falls back to the emission timestamp. A value shorter than 12
            // characters, such as the 10-character yyyy-MM-dd, gets T00:00:00 appended. A 16 to 18
            // character value without T, such as yyyy-MM-dd HH:mm, keeps its first 10 characters
            // plus T00:00:00. A 16 to 18 character value with T is left as it is.
            if (dataComp.Equals("")) dataComp = dataHora;
            if (dataComp.Length < 12) dataComp += "T00:00:00";
            if (dataComp.Length > 15 && dataComp.Length < 19)
            {
                if(!dataComp.Contains("T"))
                {
                    dataComp = dataComp.Substring(0, 10) + "T00:00:00";
                }
            }

            // Numero here holds the possibly shortened number, while gsNumeroNota holds the Numero
            // text exactly as this method received it.
            string compNfse = "<CompNfse><Nfse versao=\"2.00\"><InfNfse><Numero>" + numeroNfseFormatado + "</Numero>" +
            "<CodigoVerificacao>" + nListCodVer[0].InnerText + "</CodigoVerificacao>" +
            "<DataEmissao>" + dataHora + "</DataEmissao>";
            if (nListNfseSub != null && nListNfseSub.Count > 0)
            {
                compNfse = compNfse + "<NfseSubstituida>" + nListNfseSub[0].InnerText + "</NfseSubstituida>";
            }
            // A blank RPS number and series become 0, and a blank type becomes 1. The same
            // dataComp serves as both the RPS emission date and Competencia.
            compNfse = compNfse +
            "<DeclaracaoPrestacaoServico><InfDeclaracaoPrestacaoServico><Rps><IdentificacaoRps><Numero>" +
            ((numIdRps.Trim() != "") ? numIdRps : "0") + "</Numero>" +
            "<Serie>" +
            ((serIdRps.Trim() != "") ? serIdRps : "0") + "</Serie>" +
            "<Tipo>" +
            ((tipIdRps.Trim() != "") ? tipIdRps : "1") + "</Tipo></IdentificacaoRps>" +
            "<DataEmissao>" + dataComp + "</DataEmissao><Status>1</Status></Rps>" +
            "<Competencia>" + dataComp + "</Competencia>";
            if (nListOptanteSN != null && nListOptanteSN.Count > 0)
                compNfse = compNfse + "<OptanteSimplesNacional>" + nListOptanteSN[0].InnerText + "</OptanteSimplesNacional>";

            compNfse = compNfse + "<IncentivoFiscal>" + incentivoFiscal + "</IncentivoFiscal>";
            compNfse = compNfse + "</InfDeclaracaoPrestacaoServico></DeclaracaoPrestacaoServico></InfNfse></Nfse></CompNfse>";
            return compNfse;
        }

        #endregion
        /// <summary>
        /// Reads integrador_nfse.xml, a path relative to the current directory, on every call. It
        /// returns true only when the entry for cnpj has a numeroNotaPrefeitura element whose text
        /// is exactly "s". The root is taken as the document's second top-level node, and each of
        /// its children is an entry whose first child holds the CNPJ. A missing file throws.
        /// </summary>
        public static bool CarregaParamNumeroNotaPrefeitura(string cnpj)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("integrador_nfse.xml");

            XmlNode xmlNodePrefs = xmlDoc.FirstChild.NextSibling; //lista de prefeituras handled
            String valor = "";

            XmlNode xmlPrefeitura;
            foreach (XmlNode xmlNo in xmlNodePrefs)
            {
                xmlPrefeitura = xmlNo.FirstChild;
                // Entries are compared by exact text. When several entries or elements match, the
                // last numeroNotaPrefeitura read wins. A matching entry without that element
                // leaves valor empty, which counts as false.
                if (xmlPrefeitura.InnerText.Equals(cnpj))
                {
                    xmlPrefeitura = xmlPrefeitura.NextSibling;
                    while (xmlPrefeitura != null)
                    {
                        if (xmlPrefeitura.LocalName.Equals("numeroNotaPrefeitura"))
                            valor = xmlPrefeitura.InnerText;

                        xmlPrefeitura = xmlPrefeitura.NextSibling;
                    }
                }
            }

            return valor.Equals("s");
        }

        /// <summary>
        /// Normalizes a note number to plain int text. A value longer than 11 characters after
        /// trimming loses its first 4 characters and is parsed as Int64, which drops leading zeros,
        /// so 000000001234 becomes 1234. The result is then parsed as Int32; if that fails, the
        /// first character is dropped and parsing is retried, so A123 gives 123. A second failure
        /// throws, and null or empty input gives "0".
        /// </summary>
        public static string retornaNumeroNfse(string numeroNfse)
        {
            int numero = 0;
            if (numeroNfse != null && numeroNfse.Trim().Length > 11)
            {
                numeroNfse = Int64.Parse(numeroNfse.Substring(4)).ToString();
            }
            if (numeroNfse != null && numeroNfse != "")
            {
                try
                {
                    numero = Int32.Parse(numeroNfse);
                }
                catch
                {
                    numero = Int32.Parse(numeroNfse.Substring(1));
                }
            }
            return numero.ToString();
        }
    }
}
