/*
 * Runs one NFS-e operation from the command line through IPluginSolucao. The first argument picks
 * the envelope type, and the file is deserialized into that type. A URL and an optional
 * certificate are then chosen, the matching plug-in method is called, and the reply it hands back
 * through a ref string is printed. Exit code 1 means bad arguments or an unreadable file.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using nfsecomum;
using nfsetipos;

namespace exemplo
{
    /// <summary>
    /// Does the host's part: reads a request envelope from a file, calls the plug-in through
    /// IPluginSolucao and prints its reply.
    /// </summary>
    public static class Program
    {
        private const string USO = "uso: exemplo.exe versao | (enviar|enviar-sincrono|consultar-lote|consultar-rps|consultar-nfse|cancelar) ARQUIVO.xml [URL [CERTIFICADO.pfx SENHA]]";

        public static int Main(string[] args)
        {
            IPluginSolucao plugin = new plugins.plugin_fortaleza();
            string producao = "", homologacao = "", resposta = "";
            // The URLs are fetched before the arguments are looked at, because both the version
            // output and the fallback URL choice below use them.
            plugin.RetornaURLs(ref producao, ref homologacao);
            if (args.Length == 1 && args[0] == "versao")
            {
                string versao = "";
                plugin.Versao(ref versao);
                Console.WriteLine("Versao: " + versao + "\nProducao: " + producao + "\nHomologacao: " + homologacao);
                return 0;
            }

            Type tipo;
            // Any argument count outside 2 to 5 switches on the empty string and falls to the
            // usage message, so "enviar" with no file name exits with 1.
            switch (args.Length >= 2 && args.Length <= 5 ? args[0] : "")
            {
                case "enviar":
                case "enviar-sincrono": tipo = typeof(BeltaroEnviarLoteRpsEnvio); break;
                case "consultar-lote": tipo = typeof(BeltaroConsultarLoteRpsEnvio); break;
                case "consultar-rps": tipo = typeof(BeltaroConsultarNfseRpsEnvio); break;
                case "consultar-nfse": tipo = typeof(BeltaroConsultarNfseEnvio); break;
                case "cancelar": tipo = typeof(BeltaroCancelarNfseEnvio); break;
                default: Console.WriteLine(USO); return 1;
            }
            object envio;
            try
            {
                // A missing file, or XML whose root doesn't match the chosen type, throws here and
                // ends in the usage message with exit code 1.
                using (FileStream arquivo = File.OpenRead(args[1]))
                    envio = new XmlSerializer(tipo).Deserialize(arquivo);
            }
            catch (Exception)
            {
                Console.WriteLine(USO);
                return 1;
            }
            // An explicit third argument wins. Otherwise the envelope's public Ambiente field is
            // read by reflection, and only "p" selects production, while any other value, null
            // included, selects homologation.
            string url = args.Length > 2 ? args[2] : (string)tipo.GetField("Ambiente").GetValue(envio) == "p" ? producao : homologacao;
            // A certificate is loaded only when both path and password are given, which takes five
            // arguments; with three or four arguments it stays null.
            X509Certificate2 certificado = args.Length > 4 ? new X509Certificate2(args[3], args[4], X509KeyStorageFlags.Exportable) : null;

            switch (args[0])
            {
                case "enviar": plugin.BeltaroEnviarLoteRps((BeltaroEnviarLoteRpsEnvio)envio, url, certificado, ref resposta); break;
                case "enviar-sincrono": plugin.BeltaroEnviarLoteRpsSincrono((BeltaroEnviarLoteRpsEnvio)envio, url, certificado, 5, 2, ref resposta); break;
                case "consultar-lote": plugin.BeltaroConsultarLoteRps((BeltaroConsultarLoteRpsEnvio)envio, url, certificado, ref resposta); break;
                case "consultar-rps": plugin.BeltaroConsultarNfseRps((BeltaroConsultarNfseRpsEnvio)envio, url, certificado, ref resposta); break;
                case "consultar-nfse": plugin.BeltaroConsultarNfse((BeltaroConsultarNfseEnvio)envio, url, certificado, ref resposta); break;
                case "cancelar": plugin.BeltaroCancelarNfse((BeltaroCancelarNfseEnvio)envio, url, certificado, ref resposta); break;
            }
            Console.WriteLine(resposta);
            return 0;
        }
    }
}
