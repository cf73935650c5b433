// Replacement for the city of Fortaleza's NFS-e web service (ServiceGinfesImplService), which
// can't be reached here: a small SOAP 1.1 server over HTTP that does the city's work on what it
// receives, keeping lots and NFS-e in memory while it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace prefeitura_fortaleza
{
    public class ServidorPrefeitura
    {
        private const string SOAP = "http://schemas.xmlsoap.org/soap/envelope/";

        private class Lote
        {
            public string Cnpj, NumeroLote;
            public DateTime Recebimento;
            public XmlElement LoteRps;
            public int Situacao = 2;
            public List<string[]> Mensagens;
            public List<Nfse> Notas = new List<Nfse>();
        }

        private class Nfse
        {
            public string Cnpj, Numero, Rps;
            public XmlElement InfNfse;
            public bool Cancelada;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly int atraso;
        private readonly Dictionary<string, Lote> lotes = new Dictionary<string, Lote>();
        private readonly List<Nfse> notas = new List<Nfse>();
        private readonly XmlDocument armazem = new XmlDocument();
        private int protocolos;
        private long sequencia;

        /// <param name="prefixo">the HTTP prefix to answer on, such as http://127.0.0.1:8090/</param>
        /// <param name="atraso">seconds after its receipt before a lot is processed</param>
        public ServidorPrefeitura(string prefixo, int atraso)
        {
            listener.Prefixes.Add(prefixo);
            this.atraso = atraso;
        }

        public void Inicia()
        {
            listener.Start();
            new Thread(Atende) { IsBackground = true }.Start();
        }

        public void Para()
        {
            listener.Close();
        }

        private void Atende()
        {
            while (listener.IsListening)
            {
                HttpListenerContext contexto;
                try
                {
                    contexto = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                string resposta;
                try
                {
                    resposta = Trata(new StreamReader(contexto.Request.InputStream, Encoding.UTF8).ReadToEnd());
                }
                catch (Exception erro)
                {
                    contexto.Response.StatusCode = 500;
                    resposta = "<soap:Envelope xmlns:soap=\"" + SOAP + "\"><soap:Body><soap:Fault><faultcode>soap:Client</faultcode><faultstring>" +
                               SecurityElement.Escape(erro.Message) + "</faultstring></soap:Fault></soap:Body></soap:Envelope>";
                }
                byte[] dados = Encoding.UTF8.GetBytes(resposta);
                contexto.Response.ContentType = "text/xml; charset=utf-8";
                contexto.Response.OutputStream.Write(dados, 0, dados.Length);
                contexto.Response.Close();
            }
        }

        /// <summary>
        /// Reads the operation from the SOAP body's first element and its data from arg1 (arg0 for
        /// CancelarNfse), and wraps the reply in the operation's response.
        /// </summary>
        private string Trata(string requisicao)
        {
            XmlDocument soap = new XmlDocument();
            soap.LoadXml(requisicao);
            XmlElement operacao = (XmlElement)soap.SelectSingleNode("//*[local-name()='Body']/*");
            string nome = operacao.LocalName;
            XmlDocument dados = new XmlDocument();
            dados.LoadXml(operacao.SelectSingleNode(nome == "CancelarNfse" ? "arg0" : "arg1").InnerText);

            string retorno = Executa(nome, dados);
            return "<soap:Envelope xmlns:soap=\"" + SOAP + "\"><soap:Body><ns:" + nome + "Response xmlns:ns=\"" + operacao.NamespaceURI + "\"><return>" +
                   SecurityElement.Escape(retorno) + "</return></ns:" + nome + "Response></soap:Body></soap:Envelope>";
        }

        private string Executa(string nome, XmlDocument dados)
        {
            string raiz;
            Func<XmlDocument, XmlDocument, string> operacao;
            switch (nome)
            {
                case "RecepcionarLoteRpsV3": raiz = "EnviarLoteRpsResposta"; operacao = RecepcionarLoteRps; break;
                case "ConsultarSituacaoLoteRpsV3": raiz = "ConsultarSituacaoLoteRpsResposta"; operacao = ConsultarSituacaoLoteRps; break;
                case "ConsultarLoteRpsV3": raiz = "ConsultarLoteRpsResposta"; operacao = ConsultarLoteRps; break;
                case "ConsultarNfsePorRpsV3": raiz = "ConsultarNfseRpsResposta"; operacao = ConsultarNfsePorRps; break;
                case "ConsultarNfseV3": raiz = "ConsultarNfseResposta"; operacao = ConsultarNfse; break;
                case "CancelarNfse": raiz = "CancelarNfseResposta"; operacao = CancelarNfse; break;
                default: throw new ArgumentException("Operação desconhecida: " + nome);
            }
            XmlDocument r = new XmlDocument();
            r.AppendChild(r.CreateElement(raiz, "http://www.ginfes.com.br/servico_" + Regex.Replace(raiz, "(?<!^)([A-Z])", "_$1").ToLower() + "_v03.xsd"));

            foreach (XmlElement assinatura in dados.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl))
            {
                SignedXml verificador = new SignedXml(dados);
                verificador.LoadXml(assinatura);
                if (!verificador.CheckSignature())
                    return Erro(r, "E160", "Assinatura digital inválida", "Assine o XML com o certificado do prestador");
            }
            return operacao(dados, r);
        }

        private string RecepcionarLoteRps(XmlDocument dados, XmlDocument r)
        {
            XmlElement loteRps = Primeiro(dados, "LoteRps");
            string cnpj = Texto(loteRps, "Cnpj");
            XmlNodeList rps = loteRps.GetElementsByTagName("InfRps", "*");
            if (int.Parse(Texto(loteRps, "QuantidadeRps")) != rps.Count)
                return Erro(r, "E69", "QuantidadeRps difere do número de RPS do lote", "Informe em QuantidadeRps o número de RPS do lote");
            foreach (XmlElement inf in rps)
            {
                if (Texto(Primeiro(inf, "Prestador"), "Cnpj") != cnpj)
                    return Erro(r, "E46", "O CNPJ do prestador do RPS " + Texto(inf, "Numero") + " difere do CNPJ do lote", null);
            }

            string protocolo = DateTime.Now.ToString("yyyyMMdd") + (++protocolos).ToString("D6");
            lotes[protocolo] = new Lote { Cnpj = cnpj, NumeroLote = Texto(loteRps, "NumeroLote"), Recebimento = DateTime.Now, LoteRps = loteRps };
            Filho(r.DocumentElement, "NumeroLote", lotes[protocolo].NumeroLote);
            Filho(r.DocumentElement, "DataRecebimento", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
            Filho(r.DocumentElement, "Protocolo", protocolo);
            return r.OuterXml;
        }

        private string ConsultarSituacaoLoteRps(XmlDocument dados, XmlDocument r)
        {
            Lote lote = BuscaLote(dados);
            if (lote == null)
                return Erro(r, "E86", "Protocolo não encontrado para este prestador", "Confira o protocolo e o CNPJ");
            Filho(r.DocumentElement, "NumeroLote", lote.NumeroLote);
            Filho(r.DocumentElement, "Situacao", lote.Situacao.ToString());
            return r.OuterXml;
        }

        private string ConsultarLoteRps(XmlDocument dados, XmlDocument r)
        {
            Lote lote = BuscaLote(dados);
            if (lote == null)
                return Erro(r, "E86", "Protocolo não encontrado para este prestador", "Confira o protocolo e o CNPJ");
            if (lote.Situacao == 2)
                return Erro(r, "E4", "Lote ainda não processado", null);
            if (lote.Situacao == 3)
                return Erros(r, lote.Mensagens);
            XmlElement lista = Filho(r.DocumentElement, "ListaNfse", null);
            foreach (Nfse nota in lote.Notas)
                CompNfse(lista, nota);
            return r.OuterXml;
        }

        private string ConsultarNfsePorRps(XmlDocument dados, XmlDocument r)
        {
            string rps = ChaveRps(Primeiro(dados, "IdentificacaoRps"));
            string cnpj = Texto(Primeiro(dados, "Prestador"), "Cnpj");
            Nfse nota = notas.Find(n => n.Cnpj == cnpj && n.Rps == rps);
            if (nota == null)
                return Erro(r, "E78", "O RPS " + rps + " não foi convertido em NFS-e", "Confira a identificação do RPS e o CNPJ");
            CompNfse(r.DocumentElement, nota);
            return r.OuterXml;
        }

        private string ConsultarNfse(XmlDocument dados, XmlDocument r)
        {
            Nfse nota = BuscaNfse(dados);
            if (nota == null)
                return Erro(r, "E78", "NFS-e não encontrada para este prestador", "Confira o número da NFS-e e o CNPJ");
            CompNfse(Filho(r.DocumentElement, "ListaNfse", null), nota);
            return r.OuterXml;
        }

        private string CancelarNfse(XmlDocument dados, XmlDocument r)
        {
            Nfse nota = BuscaNfse(dados);
            if (nota == null || nota.Cancelada)
            {
                Filho(r.DocumentElement, "Sucesso", "false");
                return nota == null ? Erro(r, "E78", "NFS-e não encontrada para este prestador", "Confira o número da NFS-e e o CNPJ")
                                    : Erro(r, "E79", "NFS-e já cancelada", "Nenhuma");
            }
            nota.Cancelada = true;
            Filho(r.DocumentElement, "Sucesso", "true");
            Filho(r.DocumentElement, "DataHora", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
            return r.OuterXml;
        }

        /// <summary>
        /// The lot of the request's Protocolo, when it belongs to the request's CNPJ, processed
        /// once its delay has passed.
        /// </summary>
        private Lote BuscaLote(XmlDocument dados)
        {
            Lote lote;
            if (!lotes.TryGetValue(Texto(dados, "Protocolo"), out lote) || lote.Cnpj != Texto(Primeiro(dados, "Prestador"), "Cnpj"))
                return null;
            if (lote.Situacao == 2 && (DateTime.Now - lote.Recebimento).TotalSeconds >= atraso)
                Processa(lote);
            return lote;
        }

        /// <summary>
        /// Refuses the whole lot when an RPS was already turned into an NFS-e, or has no service
        /// value; otherwise turns each RPS into an NFS-e.
        /// </summary>
        private void Processa(Lote lote)
        {
            List<string[]> erros = new List<string[]>();
            List<string> chaves = new List<string>();
            foreach (XmlElement inf in lote.LoteRps.GetElementsByTagName("InfRps", "*"))
            {
                string rps = ChaveRps(Primeiro(inf, "IdentificacaoRps"));
                if (chaves.Contains(rps) || notas.Exists(n => n.Cnpj == lote.Cnpj && n.Rps == rps))
                    erros.Add(new[] { "E10", "O RPS " + rps + " já foi convertido em NFS-e", "Informe um RPS ainda não utilizado" });
                if (decimal.Parse(Texto(inf, "ValorServicos"), CultureInfo.InvariantCulture) <= 0)
                    erros.Add(new[] { "E32", "O valor dos serviços do RPS " + rps + " não é maior que zero", "Informe o valor dos serviços" });
                chaves.Add(rps);
            }
            if (erros.Count > 0)
            {
                lote.Situacao = 3;
                lote.Mensagens = erros;
                return;
            }

            foreach (XmlElement inf in lote.LoteRps.GetElementsByTagName("InfRps", "*"))
            {
                Nfse nota = new Nfse { Cnpj = lote.Cnpj, Rps = ChaveRps(Primeiro(inf, "IdentificacaoRps")) };
                nota.Numero = DateTime.Now.Year + (++sequencia).ToString("D8");
                nota.InfNfse = armazem.CreateElement("InfNfse");
                Filho(nota.InfNfse, "Numero", nota.Numero);
                byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(nota.Cnpj + "|" + nota.Rps + "|" + Texto(inf, "DataEmissao")));
                Filho(nota.InfNfse, "CodigoVerificacao", BitConverter.ToString(hash, 0, 4).Replace("-", ""));
                Filho(nota.InfNfse, "DataEmissao", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
                Copia(Primeiro(inf, "IdentificacaoRps"), Filho(nota.InfNfse, "IdentificacaoRps", null));
                Filho(nota.InfNfse, "DataEmissaoRps", Texto(inf, "DataEmissao").Substring(0, 10));
                foreach (string campo in new[] { "NaturezaOperacao", "OptanteSimplesNacional", "IncentivadorCultural" })
                    Filho(nota.InfNfse, campo, Texto(inf, campo));
                Filho(nota.InfNfse, "Competencia", Texto(inf, "DataEmissao"));
                Copia(Primeiro(inf, "Servico"), Filho(nota.InfNfse, "Servico", null));
                Copia(Primeiro(inf, "Prestador"), Filho(Filho(nota.InfNfse, "PrestadorServico", null), "IdentificacaoPrestador", null));
                Copia(Primeiro(inf, "Tomador"), Filho(nota.InfNfse, "TomadorServico", null));
                XmlElement orgao = Filho(nota.InfNfse, "OrgaoGerador", null);
                Filho(orgao, "CodigoMunicipio", "2304400");
                Filho(orgao, "Uf", "CE");
                lote.Notas.Add(nota);
                notas.Add(nota);
            }
            lote.Situacao = 4;
        }

        /// <summary>
        /// The request's company's NFS-e whose sequence is the request's (short) NumeroNfse.
        /// </summary>
        private Nfse BuscaNfse(XmlDocument dados)
        {
            string cnpj = Texto(Primeiro(dados, "Prestador"), "Cnpj");
            long numero = long.Parse(Texto(dados, "NumeroNfse"));
            return notas.Find(n => n.Cnpj == cnpj && long.Parse(n.Numero.Substring(4)) == numero);
        }

        private static string ChaveRps(XmlElement identificacao)
        {
            return Texto(identificacao, "Numero") + "/" + Texto(identificacao, "Serie") + "/" + Texto(identificacao, "Tipo");
        }

        private static void CompNfse(XmlElement pai, Nfse nota)
        {
            Copia(nota.InfNfse, Filho(Filho(Filho(pai, "CompNfse", null), "Nfse", null), "InfNfse", null));
        }

        private static string Erro(XmlDocument r, string codigo, string mensagem, string correcao)
        {
            return Erros(r, new List<string[]> { new[] { codigo, mensagem, correcao } });
        }

        private static string Erros(XmlDocument r, List<string[]> mensagens)
        {
            XmlElement lista = Filho(r.DocumentElement, "ListaMensagemRetorno", null);
            foreach (string[] m in mensagens)
            {
                XmlElement mensagem = Filho(lista, "MensagemRetorno", null);
                Filho(mensagem, "Codigo", m[0]);
                Filho(mensagem, "Mensagem", m[1]);
                if (m[2] != null) // the city leaves out Correcao where it has none to suggest
                    Filho(mensagem, "Correcao", m[2]);
            }
            return r.OuterXml;
        }

        /// <summary>
        /// Appends an element in its parent's namespace, so that replies carry no prefixes.
        /// </summary>
        private static XmlElement Filho(XmlElement pai, string nome, string texto)
        {
            XmlElement filho = pai.OwnerDocument.CreateElement(nome, pai.NamespaceURI);
            if (texto != null)
                filho.InnerText = texto;
            pai.AppendChild(filho);
            return filho;
        }

        /// <summary>
        /// Copies the content of an element (from the request, or kept here) under another one.
        /// </summary>
        private static void Copia(XmlElement origem, XmlElement destino)
        {
            if (origem == null)
                return;
            foreach (XmlNode no in origem.ChildNodes)
            {
                if (no is XmlElement)
                    Copia((XmlElement)no, Filho(destino, no.LocalName, null));
                else
                    destino.AppendChild(destino.OwnerDocument.CreateTextNode(no.Value));
            }
        }

        private static XmlElement Primeiro(XmlNode no, string nome)
        {
            return (XmlElement)no.SelectSingleNode(".//*[local-name()='" + nome + "']");
        }

        private static string Texto(XmlNode no, string nome)
        {
            XmlElement elemento = Primeiro(no, nome);
            return elemento == null ? null : elemento.InnerText;
        }
    }
}
