/*
 * Checks the rules the operations rest on, some by calling plug-in helpers directly and some
 * through the city's replacement. The rules covered are trimming NFS-e numbers, reading the
 * per-company marker from integrador_nfse.xml, converting RPS data before sending, signing and
 * verifying XML, schema validation, and converting a non-XML cancellation reply. Tests that write
 * the settings file rely on Cenario's fresh working directory, so each sees only its own file.
 */
using System;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using Funcoes;
using nfsetipos;
using plugins;
using Xunit;

namespace tests
{
    /// <summary>The rules that the operations rest on: conversion, NFS-e number, signature, schema.</summary>
    public class RegrasTests : Cenario
    {
        [Fact]
        public void retornaNumeroNfse_tira_o_ano_dos_numeros_longos()
        {
            // Twelve digits lose the leading year and zeros, so 202600000001 becomes 1; short
            // numbers stay as they are, null becomes 0, and non-digits are dropped, A45 giving 45.
            Assert.Equal("1", plugin_fortaleza.retornaNumeroNfse("202600000001"));
            Assert.Equal("123", plugin_fortaleza.retornaNumeroNfse("123"));
            Assert.Equal("0", plugin_fortaleza.retornaNumeroNfse(null));
            Assert.Equal("45", plugin_fortaleza.retornaNumeroNfse("A45"));
        }

        [Fact]
        public void CarregaParamNumeroNotaPrefeitura_le_a_marca_da_empresa()
        {
            // Two companies share one file, and the tested one has another element before its
            // marker, so the lookup must match on cnpj and find the marker among siblings; a CNPJ
            // with no entry gives false.
            File.WriteAllText("integrador_nfse.xml", "<?xml version=\"1.0\"?><prefeituras><empresa><cnpj>99888777000166</cnpj><numeroNotaPrefeitura>n</numeroNotaPrefeitura></empresa>" +
                              "<empresa><cnpj>" + CNPJ + "</cnpj><outra>n</outra><numeroNotaPrefeitura>s</numeroNotaPrefeitura></empresa></prefeituras>");
            Assert.True(plugin_fortaleza.CarregaParamNumeroNotaPrefeitura(CNPJ));
            Assert.False(plugin_fortaleza.CarregaParamNumeroNotaPrefeitura("99888777000166"));
            Assert.False(plugin_fortaleza.CarregaParamNumeroNotaPrefeitura("00000000000000"));
        }

        [Fact]
        public void Numero_da_nfse_fica_inteiro_com_a_marca_s_e_curto_com_n()
        {
            Emite();
            // The marker is rewritten between queries made by the same plug-in instance, so it is
            // read again on each call: s keeps the city's full number, the year followed by eight
            // digits, and n trims it to 1.
            NumeroNotaPrefeitura("s");
            Assert.Contains("<InfNfse><Numero>" + DateTime.Now.Year + "00000001</Numero>", ConsultaNfse());
            NumeroNotaPrefeitura("n");
            Assert.Contains("<InfNfse><Numero>1</Numero>", ConsultaNfse());
        }

        [Fact]
        public void Lote_chega_a_prefeitura_convertido_e_a_resposta_fica_gravada_pelo_numero_da_nfse()
        {
            BeltaroEnviarLoteRpsEnvio envio = Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml");
            tcDeclaracaoPrestacaoServico[] rps = envio.EnviarLoteRpsEnvio.LoteRps.ListaRps;
            rps[1].InfDeclaracaoPrestacaoServico.Servico.CodigoMunicipio = 2304251; // outside the provider's city
            // A second read gives an independent copy of the first RPS, which becomes RPS 3 with
            // ExigibilidadeISS 3 while the original first RPS stays untouched.
            tcDeclaracaoPrestacaoServico terceiro = Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml").EnviarLoteRpsEnvio.LoteRps.ListaRps[0];
            terceiro.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero = "3";
            terceiro.InfDeclaracaoPrestacaoServico.Servico.ExigibilidadeISS = 3;
            envio.EnviarLoteRpsEnvio.LoteRps.ListaRps = new[] { rps[0], rps[1], terceiro };
            // QuantidadeRps is kept equal to the three RPS now in the list.
            envio.EnviarLoteRpsEnvio.LoteRps.QuantidadeRps = 3;
            ConsultaLote(Envia(envio));

            // The city's reply to the lot query, stored under the first NFS-e's number, carries
            // each RPS's data as the city received it.
            XmlDocument recebido = new XmlDocument();
            // The file is named by the full NFS-e number with the year, even though the marker is
            // n.
            recebido.Load("XmlPrefeitura/" + CNPJ + "_" + DateTime.Now.Year + "00000001_consulta.xml");
            XmlNodeList natureza = recebido.GetElementsByTagName("NaturezaOperacao", "*");
            // NaturezaOperacao follows the RPS order: 1 for the first, 2 for the one whose service
            // city differs, and 3 for the one with ExigibilidadeISS 3.
            Assert.Equal(new[] { "1", "2", "3" }, new[] { natureza[0].InnerText, natureza[1].InnerText, natureza[2].InnerText });
            XmlNodeList valores = recebido.GetElementsByTagName("Valores", "*");
            // Namespace attributes are stripped and only the tail is compared; the second RPS has
            // ISS withheld, 850.00 × 0.05 = 42.50 as both ValorIss and ValorIssRetido, while the
            // first has 1000.00 × 0.05 = 50.00 with IssRetido 2 and no withheld value.
            Assert.EndsWith("<IssRetido>1</IssRetido><ValorIss>42.50</ValorIss><ValorIssRetido>42.50</ValorIssRetido><BaseCalculo>850.00</BaseCalculo><Aliquota>0.05</Aliquota><ValorLiquidoNfse>871.00</ValorLiquidoNfse><DescontoIncondicionado>50.00</DescontoIncondicionado>",
                            Regex.Replace(valores[1].InnerXml, " xmlns=\"[^\"]*\"", ""));
            Assert.EndsWith("<IssRetido>2</IssRetido><ValorIss>50.00</ValorIss><BaseCalculo>1000.00</BaseCalculo><Aliquota>0.05</Aliquota><ValorLiquidoNfse>1000.00</ValorLiquidoNfse>",
                            Regex.Replace(valores[0].InnerXml, " xmlns=\"[^\"]*\"", ""));
        }

        [Fact]
        public void Lote_e_consulta_assinados_sao_aceitos_pela_prefeitura()
        {
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificado = Certificado();
            // With a certificate both the lot and the lot query are signed and accepted; splitting
            // the log on SignatureValue and subtracting one counts occurrences, which must be
            // exactly two, one per signed message.
            string enviado = Envia(Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml"), null, certificado);
            Assert.Contains("<Protocolo>", enviado);
            Assert.Contains("<Situacao>4</Situacao><ListaNfse><CompNfse>", ConsultaLote(enviado, null, certificado));
            Assert.Equal(2, File.ReadAllText("integrador_nfse.log").Split(new[] { "<SignatureValue>" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void AssinaXML_assina_o_elemento_pelo_Id_ou_o_documento_inteiro()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<Envio><LoteRps Id=\"lote1\"><NumeroLote>1</NumeroLote></LoteRps></Envio>");
            // Given a tag name, the signature references that element by its Id, #lote1, and is
            // appended as the document element's last child.
            AssinadorXml.AssinaXML(Certificado(), "LoteRps", null, null, ref xml);
            XmlElement assinatura = (XmlElement)xml.DocumentElement.LastChild;
            Assert.Equal("#lote1", ((XmlElement)assinatura.GetElementsByTagName("Reference", SignedXml.XmlDsigNamespaceUrl)[0]).GetAttribute("URI"));
            Assert.True(Verifica(xml, assinatura));
            // Changing signed content after signing must make the check fail.
            xml.GetElementsByTagName("NumeroLote")[0].InnerText = "2";
            Assert.False(Verifica(xml, assinatura));

            xml.LoadXml("<CancelarNfseEnvio><NumeroNfse>1</NumeroNfse></CancelarNfseEnvio>");
            // Given no tag name, the whole document is signed.
            AssinadorXml.AssinaXML(Certificado(), null, null, null, ref xml);
            Assert.True(Verifica(xml, (XmlElement)xml.DocumentElement.LastChild));
        }

        /// <summary>
        /// Checks with SignedXml over the whole document; since CheckSignature is given no key, it
        /// uses the key carried in the signature's KeyInfo.
        /// </summary>
        private static bool Verifica(XmlDocument xml, XmlElement assinatura)
        {
            SignedXml verificador = new SignedXml(xml);
            verificador.LoadXml(assinatura);
            return verificador.CheckSignature();
        }

        [Fact]
        public void ValidaXML_recusa_consulta_de_lote_sem_Protocolo()
        {
            XmlDocument xml = new XmlDocument();
            // A lot query holding only the provider and no Protocolo must make schema validation
            // throw rather than pass.
            xml.LoadXml("<ConsultarLoteRpsEnvio xmlns=\"http://www.ginfes.com.br/servico_consultar_lote_rps_envio_v03.xsd\"><Prestador><Cnpj xmlns=\"http://www.ginfes.com.br/tipos_v03.xsd\">" + CNPJ + "</Cnpj></Prestador></ConsultarLoteRpsEnvio>");
            Assert.Throws<XmlSchemaValidationException>(() => ValidadorXml.ValidaXML("http://www.ginfes.com.br/servico_consultar_lote_rps_envio_v03.xsd", "servico_consultar_lote_rps_envio_v03.xsd", xml));
        }

        [Fact]
        public void Resposta_de_cancelamento_que_nao_e_XML_da_E99()
        {
            // A cancellation reply that is not XML, such as an HTML error page, must become an E99
            // message, and the test expects no exception.
            string resposta = new plugin_fortaleza().ConverteCancelarNfseRespostaOrig("<html>Erro interno", Le<BeltaroCancelarNfseEnvio>("cancelar.xml"));
            Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo>", resposta);
        }
    }
}
