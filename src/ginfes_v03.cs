/*
 * Serialization-only classes that XmlSerializer maps to the city's request and reply messages,
 * with no logic of their own. Each namespace holds one message: its root plus its own copies of
 * the tc types it uses, so a serializer built for one root sees one CLR type per XML type name.
 * Optional numeric elements are written only when their paired Specified flag is true, and
 * CPF/CNPJ choices are written under the element named by an enum field. The reply roots declare
 * no fields, so reading one keeps only the root.
 */
using System;
using System.Xml.Serialization;

// The city's (Ginfes v03) request and reply types, in the plain form of classes generated from
// its schemas: the root and its direct children in the service's namespace, the tc types'
// elements in tipos_v03. Fields are declared in the schemas' element order.

namespace enviar_lote_rps_envio_v03
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_enviar_lote_rps_envio_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_enviar_lote_rps_envio_v03.xsd", IsNullable = false)]
    public class EnviarLoteRpsEnvio
    {
        /// <summary>
        /// Null leaves the root empty, since XmlSerializer omits a null reference field rather than
        /// writing a nil element.
        /// </summary>
        public tcLoteRps LoteRps;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcLoteRps
    {
        /// <summary>
        /// Held as a string rather than a number, so a lot number longer than any integer type
        /// still fits.
        /// </summary>
        [XmlElement(DataType = "nonNegativeInteger")]
        public string NumeroLote;
        public string Cnpj;
        public string InscricaoMunicipal;
        /// <summary>
        /// A plain int with no Specified flag, so it is always written, as 0 when left unset, and
        /// nothing here ties it to ListaRps's length.
        /// </summary>
        public int QuantidadeRps;
        /// <summary>
        /// Written as a ListaRps wrapper element with one Rps child per array item, in array order;
        /// a null array omits the wrapper.
        /// </summary>
        [XmlArrayItem("Rps", IsNullable = false)]
        public tcRps[] ListaRps;
        /// <summary>
        /// Written as an attribute and omitted when null. Given a tag, AssinaXML signs the first
        /// element of that name through a "#" plus Id reference, and signs the whole document when
        /// the attribute is absent, so leaving this null changes what gets signed.
        /// </summary>
        [XmlAttribute]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcRps
    {
        public tcInfRps InfRps;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcInfRps
    {
        public tcIdentificacaoRps IdentificacaoRps;
        /// <summary>
        /// Written as a full xs:dateTime with its time part, unlike the standard tcInfRps, whose
        /// DataEmissao is date only.
        /// </summary>
        public DateTime DataEmissao;
        /// <summary>
        /// These codes are sbyte with no Specified flag, so each one is always written, as 0 when
        /// unset.
        /// </summary>
        public sbyte NaturezaOperacao;
        public sbyte RegimeEspecialTributacao;
        /// <summary>
        /// When false, the element is left out whatever RegimeEspecialTributacao holds; on reading,
        /// the serializer sets it true only if the element was present.
        /// </summary>
        [XmlIgnore]
        public bool RegimeEspecialTributacaoSpecified;
        public sbyte OptanteSimplesNacional;
        public sbyte IncentivadorCultural;
        public sbyte Status;
        public tcIdentificacaoRps RpsSubstituido;
        public tcDadosServico Servico;
        public tcIdentificacaoPrestador Prestador;
        public tcDadosTomador Tomador;
        /// <summary>
        /// Declares no fields, so a non-null instance is written as an empty element and null omits
        /// it.
        /// </summary>
        public tcIdentificacaoIntermediarioServico IntermediarioServico;
        [XmlAttribute]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoRps
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Numero;
        public string Serie;
        public sbyte Tipo;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcDadosServico
    {
        public tcValores Valores;
        public string ItemListaServico;
        /// <summary>
        /// Written only when CodigoCnaeSpecified is true; a value of 0 with the flag set still goes
        /// out as 0.
        /// </summary>
        public int CodigoCnae;
        [XmlIgnore]
        public bool CodigoCnaeSpecified;
        public string CodigoTributacaoMunicipio;
        public string Discriminacao;
        /// <summary>
        /// Unlike CodigoCnae this has no flag, so 0 is written when it isn't set.
        /// </summary>
        public int CodigoMunicipio;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcValores
    {
        /// <summary>
        /// Only ValorServicos and IssRetido lack a Specified flag here, and every other amount
        /// needs its flag set to be written. For example, ValorIss = 12.5m with ValorIssSpecified
        /// false produces no ValorIss element.
        /// </summary>
        public decimal ValorServicos;
        public decimal ValorDeducoes;
        [XmlIgnore]
        public bool ValorDeducoesSpecified;
        public decimal ValorPis;
        [XmlIgnore]
        public bool ValorPisSpecified;
        public decimal ValorCofins;
        [XmlIgnore]
        public bool ValorCofinsSpecified;
        public decimal ValorInss;
        [XmlIgnore]
        public bool ValorInssSpecified;
        public decimal ValorIr;
        [XmlIgnore]
        public bool ValorIrSpecified;
        public decimal ValorCsll;
        [XmlIgnore]
        public bool ValorCsllSpecified;
        /// <summary>
        /// IssRetido sits inside the values here, while the standard tcDadosServico carries it next
        /// to Valores, so a mapping between the two has to move it.
        /// </summary>
        public sbyte IssRetido;
        public decimal ValorIss;
        [XmlIgnore]
        public bool ValorIssSpecified;
        /// <summary>
        /// ValorIssRetido, BaseCalculo and ValorLiquidoNfse exist here but not in the standard
        /// tcValoresDeclaracaoServico, so the standard request has no field that feeds them.
        /// </summary>
        public decimal ValorIssRetido;
        [XmlIgnore]
        public bool ValorIssRetidoSpecified;
        public decimal OutrasRetencoes;
        [XmlIgnore]
        public bool OutrasRetencoesSpecified;
        public decimal BaseCalculo;
        [XmlIgnore]
        public bool BaseCalculoSpecified;
        public decimal Aliquota;
        [XmlIgnore]
        public bool AliquotaSpecified;
        public decimal ValorLiquidoNfse;
        [XmlIgnore]
        public bool ValorLiquidoNfseSpecified;
        public decimal DescontoIncondicionado;
        [XmlIgnore]
        public bool DescontoIncondicionadoSpecified;
        public decimal DescontoCondicionado;
        [XmlIgnore]
        public bool DescontoCondicionadoSpecified;
    }

    /// <summary>
    /// The provider is identified by a plain Cnpj string, where the standard type wraps CPF or CNPJ
    /// in tcCpfCnpj.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoPrestador
    {
        public string Cnpj;
        public string InscricaoMunicipal;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcDadosTomador
    {
        public tcIdentificacaoTomador IdentificacaoTomador;
        public string RazaoSocial;
        public tcEndereco Endereco;
        public tcContato Contato;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoTomador
    {
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcCpfCnpj
    {
        /// <summary>
        /// Item carries the number and ItemElementName chooses its element: Item "123" with Cpf
        /// writes &lt;Cpf&gt;123&lt;/Cpf&gt;. The enum's default is Cnpj, so a choice left unset
        /// writes Cnpj.
        /// </summary>
        [XmlElement("Cnpj", typeof(string))]
        [XmlElement("Cpf", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        Cnpj,
        Cpf,
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcEndereco
    {
        public string Endereco;
        public string Numero;
        public string Complemento;
        public string Bairro;
        /// <summary>
        /// CodigoMunicipio and Cep are ints written only with their Specified flags; Cep is an int
        /// here, while the standard tcEndereco holds it as a string.
        /// </summary>
        public int CodigoMunicipio;
        [XmlIgnore]
        public bool CodigoMunicipioSpecified;
        public string Uf;
        public int Cep;
        [XmlIgnore]
        public bool CepSpecified;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcContato
    {
        public string Telefone;
        public string Email;
    }

    /// <summary>
    /// Empty in the lot request, while the lot-query reply namespace declares a fuller class of the
    /// same name.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoIntermediarioServico
    {
    }
}

namespace enviar_lote_rps_resposta_v03
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_enviar_lote_rps_resposta_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_enviar_lote_rps_resposta_v03.xsd", IsNullable = false)]
    public class EnviarLoteRpsResposta
    {
        /// <summary>
        /// Only ListaMensagemRetorno is mapped as the choice, so any other child element of the
        /// reply is skipped on reading and Item stays null. A caller has to check Item for null
        /// before casting it.
        /// </summary>
        [XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item;
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/servico_enviar_lote_rps_resposta_v03.xsd", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        ListaMensagemRetorno,
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class ListaMensagemRetorno
    {
        /// <summary>
        /// Repeated MensagemRetorno elements map straight to this array with no wrapper, in the
        /// types namespace declared on this class; when none are present the array stays null.
        /// </summary>
        [XmlElement("MensagemRetorno")]
        public tcMensagemRetorno[] MensagemRetorno;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcMensagemRetorno
    {
        /// <summary>
        /// Codigo, Mensagem and Correcao are read as plain text, and an absent element leaves its
        /// field null.
        /// </summary>
        public string Codigo;
        public string Mensagem;
        public string Correcao;
    }
}

namespace consultar_lote_rps_envio_v03
{
    /// <summary>
    /// Queries a lot by Protocolo; a null Prestador or Protocolo is simply left out of the XML.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_consultar_lote_rps_envio_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_consultar_lote_rps_envio_v03.xsd", IsNullable = false)]
    public class ConsultarLoteRpsEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        public string Protocolo;
    }

    /// <summary>
    /// Each message namespace declares its own tcIdentificacaoPrestador with the same XML name and
    /// namespace. Keeping them apart avoids putting two CLR types with one XML type name into a
    /// single XmlSerializer, which throws on that.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoPrestador
    {
        public string Cnpj;
        public string InscricaoMunicipal;
    }
}

namespace consultar_lote_rps_resposta_v03
{
    // The tc types whose names the plug-in doesn't write are the same tipos_v03 types as the
    // lot's, so they are taken from there.
    using enviar_lote_rps_envio_v03;

    /// <summary>
    /// Declares no fields, so deserializing a lot-query reply yields only an empty object, and the
    /// tc types below are not reachable from this root.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_consultar_lote_rps_resposta_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_consultar_lote_rps_resposta_v03.xsd", IsNullable = false)]
    public class ConsultarLoteRpsResposta
    {
    }

    /// <summary>
    /// Classes declared in this namespace, such as tcDadosServico, tcValores and tcDadosTomador,
    /// hide the lot namespace's classes of the same name. tcIdentificacaoRps,
    /// tcIdentificacaoPrestador, tcEndereco and tcContato still come through the using directive.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcInfNfse
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Numero;
        public string CodigoVerificacao;
        public DateTime DataEmissao;
        public tcIdentificacaoRps IdentificacaoRps;
        /// <summary>
        /// Date-only, so writing drops the time part, unlike DataEmissao and Competencia here,
        /// which are full dateTimes.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime DataEmissaoRps;
        public sbyte NaturezaOperacao;
        public sbyte OptanteSimplesNacional;
        public sbyte IncentivadorCultural;
        public DateTime Competencia;
        public tcDadosServico Servico;
        public tcDadosPrestador PrestadorServico;
        public tcDadosTomador TomadorServico;
        public tcIdentificacaoIntermediarioServico IntermediarioServico;
        public tcIdentificacaoOrgaoGerador OrgaoGerador;
        [XmlAttribute]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcDadosServico
    {
        public tcValores Valores;
        public string ItemListaServico;
        public int CodigoCnae;
        [XmlIgnore]
        public bool CodigoCnaeSpecified;
        public string CodigoTributacaoMunicipio;
        public string Discriminacao;
        public int CodigoMunicipio;
    }

    /// <summary>
    /// A shorter copy than the lot's tcValores, with no deductions, ISS amounts, rate, base, net
    /// value or discounts, so reply elements of those names are skipped when read.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcValores
    {
        public decimal ValorServicos;
        public decimal ValorPis;
        [XmlIgnore]
        public bool ValorPisSpecified;
        public decimal ValorCofins;
        [XmlIgnore]
        public bool ValorCofinsSpecified;
        public decimal ValorInss;
        [XmlIgnore]
        public bool ValorInssSpecified;
        public decimal ValorIr;
        [XmlIgnore]
        public bool ValorIrSpecified;
        public decimal ValorCsll;
        [XmlIgnore]
        public bool ValorCsllSpecified;
        public sbyte IssRetido;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcDadosPrestador
    {
        /// <summary>
        /// IdentificacaoPrestador and Endereco resolve to the lot namespace's types through the
        /// using directive.
        /// </summary>
        public tcIdentificacaoPrestador IdentificacaoPrestador;
        public tcEndereco Endereco;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcDadosTomador
    {
        public tcIdentificacaoTomador IdentificacaoTomador;
        public string RazaoSocial;
        public tcEndereco Endereco;
        public tcContato Contato;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoTomador
    {
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    /// <summary>
    /// Unlike the lot's empty class of this name, this one carries the intermediary's name,
    /// CPF/CNPJ and municipal registration.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoIntermediarioServico
    {
        public string RazaoSocial;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcCpfCnpj
    {
        [XmlElement("Cnpj", typeof(string))]
        [XmlElement("Cpf", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        Cnpj,
        Cpf,
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoOrgaoGerador
    {
        public int CodigoMunicipio;
        public string Uf;
    }
}

namespace consultar_situacao_lote_rps_envio_v03
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_consultar_situacao_lote_rps_envio_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_consultar_situacao_lote_rps_envio_v03.xsd", IsNullable = false)]
    public class ConsultarSituacaoLoteRpsEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        public string Protocolo;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoPrestador
    {
        public string Cnpj;
        public string InscricaoMunicipal;
    }
}

namespace consultar_nfse_rps_envio_v03
{
    /// <summary>
    /// Looks up an NFS-e by its RPS identification; IdentificacaoRps is written before Prestador
    /// because that is the field order.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_rps_envio_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_rps_envio_v03.xsd", IsNullable = false)]
    public class ConsultarNfseRpsEnvio
    {
        public tcIdentificacaoRps IdentificacaoRps;
        public tcIdentificacaoPrestador Prestador;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoRps
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Numero;
        public string Serie;
        public sbyte Tipo;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoPrestador
    {
        public string Cnpj;
        public string InscricaoMunicipal;
    }
}

namespace consultar_nfse_rps_resposta_v03
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_rps_resposta_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_rps_resposta_v03.xsd", IsNullable = false)]
    public class ConsultarNfseRpsResposta
    {
    }
}

namespace consultar_nfse_envio_v03
{
    /// <summary>
    /// Carries a single number, where the standard ConsultarNfseFaixaEnvio carries a range start in
    /// NumeroNfseInicial.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_envio_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_envio_v03.xsd", IsNullable = false)]
    public class ConsultarNfseEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        [XmlElement(DataType = "nonNegativeInteger")]
        public string NumeroNfse;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoPrestador
    {
        public string Cnpj;
        public string InscricaoMunicipal;
    }
}

namespace consultar_nfse_resposta_v03
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_resposta_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_consultar_nfse_resposta_v03.xsd", IsNullable = false)]
    public class ConsultarNfseResposta
    {
    }
}

namespace cancelar_nfse_envio_v03
{
    /// <summary>
    /// Pedido wraps InfPedidoCancelamento, whose Id attribute gives a signature a "#" reference
    /// target in the way AssinaXML uses an Id.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_cancelar_nfse_envio_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_cancelar_nfse_envio_v03.xsd", IsNullable = false)]
    public class CancelarNfseEnvio
    {
        public tcPedidoCancelamento Pedido;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcPedidoCancelamento
    {
        public tcInfPedidoCancelamento InfPedidoCancelamento;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcInfPedidoCancelamento
    {
        public tcIdentificacaoNfse IdentificacaoNfse;
        public string CodigoCancelamento;
        [XmlAttribute]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.ginfes.com.br/tipos_v03.xsd")]
    public class tcIdentificacaoNfse
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Numero;
        /// <summary>
        /// Cnpj is a plain string here, where the standard tcIdentificacaoNfse holds a tcCpfCnpj
        /// choice.
        /// </summary>
        public string Cnpj;
        public string InscricaoMunicipal;
        public int CodigoMunicipio;
    }
}

namespace cancelar_nfse_resposta_v03
{
    /// <summary>
    /// Empty like the other reply roots, so reading a cancellation reply keeps nothing beyond the
    /// root.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.ginfes.com.br/servico_cancelar_nfse_resposta_v03.xsd")]
    [XmlRoot(Namespace = "http://www.ginfes.com.br/servico_cancelar_nfse_resposta_v03.xsd", IsNullable = false)]
    public class CancelarNfseResposta
    {
    }
}
