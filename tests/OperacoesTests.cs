/*
 * Drives each plug-in operation end to end against the city's replacement that Cenario starts, and
 * each test checks both a success reply and a reply in which the city answers with messages. Order
 * within a test matters. Emite must run first so that NFS-e 1 and 2 exist in that city before they
 * are queried or cancelled. The same replacement keeps what earlier calls in the test created, so
 * later calls see it.
 */
using System.IO;
using Funcoes;
using nfsetipos;
using Xunit;

namespace tests
{
    /// <summary>One test per operation of the plug-in, each through the city's replacement.</summary>
    public class OperacoesTests : Cenario
    {
        [Fact]
        public void EnviarLoteRps_da_o_protocolo_ou_as_mensagens_da_prefeitura()
        {
            Assert.Contains("<Protocolo>", Envia(Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml")));

            // A fresh copy is read so that only the second RPS carries another provider CNPJ; the
            // city then refuses the whole lot with E46 and returns no protocol.
            BeltaroEnviarLoteRpsEnvio envio = Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml");
            envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[1].InfDeclaracaoPrestacaoServico.Prestador.CpfCnpj.Item = "99888777000166";
            string resposta = Envia(envio);
            Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E46</Codigo>", resposta);
            Assert.DoesNotContain("<Protocolo>", resposta);
        }

        [Fact]
        public void EnviarLoteRpsSincrono_espera_o_processamento_ou_da_lote_nao_processado()
        {
            string resposta = "";
            // With 3 the reply is the processed lot, situation 4 with NFS-e 1, while with 0 it is
            // exactly Rotinas.LoteNaoProcessado(); resposta is passed by ref and each call
            // replaces it.
            plugin.BeltaroEnviarLoteRpsSincrono(Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml"), url, null, 3, 0, ref resposta);
            Assert.Contains("<Situacao>4</Situacao><ListaNfse><CompNfse><Nfse versao=\"2.00\"><InfNfse><Numero>1</Numero>", resposta);

            plugin.BeltaroEnviarLoteRpsSincrono(Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml"), url, null, 0, 0, ref resposta);
            Assert.Equal(Rotinas.LoteNaoProcessado(), resposta);

            // Changing the lot's own CNPJ gets E46 from the city, and the synchronous call still
            // returns it shaped as a ConsultarLoteRpsResposta in the ABRASF namespace.
            BeltaroEnviarLoteRpsEnvio recusado = Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml");
            recusado.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item = "99888777000166";
            plugin.BeltaroEnviarLoteRpsSincrono(recusado, url, null, 3, 0, ref resposta);
            Assert.Contains("<ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E46</Codigo>", resposta);
        }

        [Fact]
        public void ConsultarLoteRps_da_as_nfse_os_erros_do_lote_ou_situacao_2()
        {
            Assert.Contains("<Situacao>4</Situacao><ListaNfse><CompNfse>", Emite());

            // The same example sent a second time to the same city yields situation 3 with E10 and
            // no NFS-e.
            string recusado = Emite();
            Assert.Contains("<Situacao>3</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>E10</Codigo>", recusado);
            Assert.DoesNotContain("<CompNfse>", recusado);

            // A second city, started with atraso 600, is queried right after sending and reports
            // situation 2 with E4 rather than the NFS-e.
            string aguardando = Prefeitura(600);
            string naoProcessado = ConsultaLote(Envia(Le<BeltaroEnviarLoteRpsEnvio>("enviar.xml"), aguardando), aguardando);
            Assert.Contains("<Situacao>2</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>E4</Codigo>", naoProcessado);
        }

        [Fact]
        public void ConsultarNfseRps_da_a_nfse_do_rps_ou_as_mensagens()
        {
            string resposta = "";
            BeltaroConsultarNfseRpsEnvio envio = Le<BeltaroConsultarNfseRpsEnvio>("consultar-rps.xml");
            plugin.BeltaroConsultarNfseRps(envio, url, null, ref resposta);
            // Before any lot is emitted the RPS has no NFS-e, so the city answers E78.
            Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E78</Codigo>", resposta);

            Emite();
            // After Emite the same request finds RPS 2, series A, type 1, turned into NFS-e 2, and
            // the reply echoes that RPS identification.
            plugin.BeltaroConsultarNfseRps(envio, url, null, ref resposta);
            Assert.Contains("<CompNfse><Nfse versao=\"2.00\"><InfNfse><Numero>2</Numero>", resposta);
            Assert.Contains("<IdentificacaoRps><Numero>2</Numero><Serie>A</Serie><Tipo>1</Tipo></IdentificacaoRps>", resposta);
        }

        [Fact]
        public void ConsultarNfse_da_a_nfse_pelo_numero_ou_as_mensagens()
        {
            // The same E78-then-found pattern holds when querying by NFS-e number instead of by
            // RPS.
            Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E78</Codigo>", ConsultaNfse());

            Emite();
            Assert.Contains("<ListaNfse><CompNfse><Nfse versao=\"2.00\"><InfNfse><Numero>1</Numero>", ConsultaNfse());
        }

        [Fact]
        public void CancelarNfse_confirma_o_cancelamento_uma_vez_e_grava_a_resposta_da_prefeitura()
        {
            Emite();
            string resposta = "";
            BeltaroCancelarNfseEnvio envio = Le<BeltaroCancelarNfseEnvio>("cancelar.xml");
            // The first cancellation of NFS-e 1 returns the confirmation and stores the city's
            // reply under XmlPrefeitura, named by CNPJ and NFS-e number.
            plugin.BeltaroCancelarNfse(envio, url, null, ref resposta);
            Assert.Contains("<RetCancelamento><NfseCancelamento versao=\"2.01\"><Confirmacao><Pedido><InfPedidoCancelamento><IdentificacaoNfse><Numero>1</Numero>", resposta);
            Assert.Contains("<Sucesso>true</Sucesso>", File.ReadAllText("XmlPrefeitura/" + CNPJ + "_1_cancelamento.xml"));

            // Cancelling again gets E79 and no confirmation, while the stored file still holds the
            // first, successful reply.
            plugin.BeltaroCancelarNfse(envio, url, null, ref resposta);
            Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E79</Codigo>", resposta);
            Assert.DoesNotContain("<RetCancelamento>", resposta);
            Assert.Contains("<Sucesso>true</Sucesso>", File.ReadAllText("XmlPrefeitura/" + CNPJ + "_1_cancelamento.xml"));
        }
    }
}
