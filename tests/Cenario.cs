using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using nfsecomum;
using nfsetipos;
using prefeitura_fortaleza;
using Xunit;

// The plug-in reads its settings from, and writes its log to, the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    /// <summary>
    /// Each test runs in its own working directory, against the city's replacement started on a
    /// free loopback port, calling the plug-in through IPluginSolucao as the host does.
    /// </summary>
    public abstract class Cenario : IDisposable
    {
        protected const string CNPJ = "11222333000181";
        protected readonly IPluginSolucao plugin = new plugins.plugin_fortaleza();
        protected readonly string url;
        private readonly List<ServidorPrefeitura> servidores = new List<ServidorPrefeitura>();
        private readonly string anterior = Directory.GetCurrentDirectory();
        private readonly string pasta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected Cenario()
        {
            Directory.CreateDirectory(pasta);
            Directory.SetCurrentDirectory(pasta);
            NumeroNotaPrefeitura("n");
            url = Prefeitura(0);
        }

        public void Dispose()
        {
            servidores.ForEach(s => s.Para());
            Directory.SetCurrentDirectory(anterior);
            Directory.Delete(pasta, true);
        }

        protected string Prefeitura(int atraso)
        {
            TcpListener livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            string prefixo = "http://127.0.0.1:" + ((IPEndPoint)livre.LocalEndpoint).Port + "/";
            livre.Stop();
            ServidorPrefeitura servidor = new ServidorPrefeitura(prefixo, atraso);
            servidor.Inicia();
            servidores.Add(servidor);
            return prefixo;
        }

        protected static void NumeroNotaPrefeitura(string valor)
        {
            File.WriteAllText("integrador_nfse.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><prefeituras><empresa><cnpj>" + CNPJ +
                              "</cnpj><numeroNotaPrefeitura>" + valor + "</numeroNotaPrefeitura></empresa></prefeituras>");
        }

        /// <summary>Reads one of the example's request files, as the host does.</summary>
        protected static T Le<T>(string arquivo)
        {
            using (FileStream dados = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, arquivo)))
                return (T)new XmlSerializer(typeof(T)).Deserialize(dados);
        }

        /// <summary>A self-signed test certificate, in the legacy PFX encryption that Mono reads.</summary>
        protected static X509Certificate2 Certificado()
        {
            return new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "empresa_teste.pfx"), "teste", X509KeyStorageFlags.Exportable);
        }

        protected string Envia(BeltaroEnviarLoteRpsEnvio envio, string urlPrefeitura = null, X509Certificate2 certificado = null)
        {
            string resposta = "";
            plugin.BeltaroEnviarLoteRps(envio, urlPrefeitura ?? url, certificado, ref resposta);
            return resposta;
        }

        protected string ConsultaLote(string enviado, string urlPrefeitura = null, X509Certificate2 certificado = null)
        {
            BeltaroConsultarLoteRpsEnvio envio = Le<BeltaroConsultarLoteRpsEnvio>("consultar-lote.xml");
            envio.ConsultarLoteRpsEnvio.Protocolo = Regex.Match(enviado, "<Protocolo>(.*)</Protocolo>").Groups[1].Value;
            string resposta = "";
            plugin.BeltaroConsultarLoteRps(envio, urlPrefeitura ?? url, certificado, ref resposta);
            return resposta;
        }

        /// <summary>Sends the example's lot and has the city turn its two RPS into NFS-e 1 and 2.</summary>
        protected string Emite()
        {
            return ConsultaLote(Envia(Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml")));
        }

        protected string ConsultaNfse()
        {
            string resposta = "";
            plugin.BeltaroConsultarNfse(Le<BeltaroConsultarNfseEnvio>("consultar-nfse.xml"), url, null, ref resposta);
            return resposta;
        }
    }
}
