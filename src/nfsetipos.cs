/*
 * Serialization-only classes in the single standard namespace that a plug-in receives. The Beltaro
 * roots wrap a standard request with an Ambiente code and, for lots, extra provider data. Program
 * picks which one to read from its command and then reads Ambiente by reflection, so every
 * envelope has to keep a public field of that name. Because all types share one namespace, each tc
 * type is declared once, and optional value elements again depend on their Specified flags.
 */
using System;
using System.Xml.Serialization;

// The standard (ABRASF 2.01) types that the integrator hands to its plug-ins, in the plain form
// of classes generated from the schema, and the integrator's request envelopes around them.
namespace nfsetipos
{
    /// <summary>
    /// Each envelope child is written as an element named after its field, so a nested
    /// EnviarLoteRpsEnvio's own XmlRoot plays no part here.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class BeltaroEnviarLoteRpsEnvio
    {
        public EnviarLoteRpsEnvio EnviarLoteRpsEnvio;
        /// <summary>
        /// Carries provider data the standard lot lacks, here only the provider's address in
        /// tcDadosPrestador.
        /// </summary>
        public tcComplementoLote ComplementoLote;
        /// <summary>
        /// Element text read by Program: "p" means production and any other value means
        /// homologation, unless a URL is given on the command line.
        /// </summary>
        public string Ambiente;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcComplementoLote
    {
        public tcDadosPrestador DadosPrestador;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class BeltaroConsultarLoteRpsEnvio
    {
        public ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio;
        public string Ambiente;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class BeltaroConsultarNfseRpsEnvio
    {
        public ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio;
        public string Ambiente;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class BeltaroConsultarNfseEnvio
    {
        /// <summary>
        /// Program's consultar-nfse command reads this envelope, so that command carries a range
        /// query rather than a single NFS-e number.
        /// </summary>
        public ConsultarNfseFaixaEnvio ConsultarNfseFaixaEnvio;
        public string Ambiente;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class BeltaroCancelarNfseEnvio
    {
        public CancelarNfseEnvio CancelarNfseEnvio;
        public string Ambiente;
    }

    /// <summary>
    /// Serves both as a top-level root and, through the envelope's field, as the envelope's child.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class EnviarLoteRpsEnvio
    {
        public tcLoteRps LoteRps;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcLoteRps
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string NumeroLote;
        /// <summary>
        /// A CPF or CNPJ choice, where the city's tcLoteRps has a plain Cnpj string.
        /// </summary>
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        /// <summary>
        /// Always written, as 0 when unset, and nothing here checks it against ListaRps's length.
        /// </summary>
        public int QuantidadeRps;
        /// <summary>
        /// Each array item becomes an Rps element holding one tcDeclaracaoPrestacaoServico.
        /// </summary>
        [XmlArrayItem("Rps", IsNullable = false)]
        public tcDeclaracaoPrestacaoServico[] ListaRps;
        /// <summary>
        /// An xs:ID attribute that is omitted when null; as with the city's Id, AssinaXML given
        /// this element's tag would reference it as "#" plus its value.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcCpfCnpj
    {
        /// <summary>
        /// Same choice mapping as the city types: ItemElementName Cpf writes Item under Cpf, and
        /// the default Cnpj is used when it is left unset.
        /// </summary>
        [XmlElement("Cnpj", typeof(string))]
        [XmlElement("Cpf", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        Cnpj,
        Cpf,
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcDeclaracaoPrestacaoServico
    {
        /// <summary>
        /// The declaration wraps the RPS header together with the service, parties, regime and
        /// incentive fields, all of which the city's tcInfRps holds in one level.
        /// </summary>
        public tcInfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcInfDeclaracaoPrestacaoServico
    {
        public tcInfRps Rps;
        /// <summary>
        /// Date-only competence, while the city's tcInfNfse keeps Competencia as a full dateTime.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime Competencia;
        public tcDadosServico Servico;
        public tcIdentificacaoPrestador Prestador;
        public tcDadosTomador Tomador;
        public tcDadosIntermediario Intermediario;
        /// <summary>
        /// Declares no fields, so a non-null instance writes an empty element and null omits it.
        /// </summary>
        public tcDadosConstrucaoCivil ConstrucaoCivil;
        public sbyte RegimeEspecialTributacao;
        /// <summary>
        /// False leaves RegimeEspecialTributacao out; the serializer sets it true when the element
        /// was read.
        /// </summary>
        [XmlIgnore]
        public bool RegimeEspecialTributacaoSpecified;
        public sbyte OptanteSimplesNacional;
        public sbyte IncentivoFiscal;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcInfRps
    {
        public tcIdentificacaoRps IdentificacaoRps;
        /// <summary>
        /// Date-only, while the city's DataEmissao is a dateTime, so a value read here carries
        /// midnight as its time.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime DataEmissao;
        /// <summary>
        /// Status and RpsSubstituido stay in the RPS header, as in the city type, and a null
        /// RpsSubstituido is omitted.
        /// </summary>
        public sbyte Status;
        public tcIdentificacaoRps RpsSubstituido;
        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcIdentificacaoRps
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Numero;
        public string Serie;
        public sbyte Tipo;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcDadosServico
    {
        public tcValoresDeclaracaoServico Valores;
        /// <summary>
        /// IssRetido lives beside Valores here but inside tcValores in the city types;
        /// ResponsavelRetencao is written only when its flag is set.
        /// </summary>
        public sbyte IssRetido;
        public sbyte ResponsavelRetencao;
        [XmlIgnore]
        public bool ResponsavelRetencaoSpecified;
        public string ItemListaServico;
        public int CodigoCnae;
        [XmlIgnore]
        public bool CodigoCnaeSpecified;
        public string CodigoTributacaoMunicipio;
        public string Discriminacao;
        public int CodigoMunicipio;
        /// <summary>
        /// CodigoPais is a string here but an int with CodigoPaisSpecified in tcEndereco; a null
        /// string is simply omitted.
        /// </summary>
        public string CodigoPais;
        /// <summary>
        /// ExigibilidadeISS has no flag, so it is always written, as 0 when unset.
        /// </summary>
        public sbyte ExigibilidadeISS;
        public int MunicipioIncidencia;
        [XmlIgnore]
        public bool MunicipioIncidenciaSpecified;
        public string NumeroProcesso;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcValoresDeclaracaoServico
    {
        /// <summary>
        /// The declared values omit ValorIssRetido, BaseCalculo and ValorLiquidoNfse, which the
        /// city's tcValores can carry; the NFS-e's tcValoresNfse holds base and net value.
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
        /// OutrasRetencoes comes before ValorIss here but after it in the city's tcValores, so the
        /// two element orders differ.
        /// </summary>
        public decimal OutrasRetencoes;
        [XmlIgnore]
        public bool OutrasRetencoesSpecified;
        public decimal ValorIss;
        [XmlIgnore]
        public bool ValorIssSpecified;
        public decimal Aliquota;
        [XmlIgnore]
        public bool AliquotaSpecified;
        public decimal DescontoIncondicionado;
        [XmlIgnore]
        public bool DescontoIncondicionadoSpecified;
        public decimal DescontoCondicionado;
        [XmlIgnore]
        public bool DescontoCondicionadoSpecified;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcIdentificacaoPrestador
    {
        /// <summary>
        /// Provider identity as a CPF/CNPJ choice plus municipal registration, where the city's
        /// version has only a Cnpj string.
        /// </summary>
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcDadosPrestador
    {
        /// <summary>
        /// Holds only the address; the provider's identification stays in tcIdentificacaoPrestador.
        /// </summary>
        public tcEndereco Endereco;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcDadosTomador
    {
        public tcIdentificacaoTomador IdentificacaoTomador;
        public string RazaoSocial;
        public tcEndereco Endereco;
        public tcContato Contato;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcIdentificacaoTomador
    {
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcEndereco
    {
        public string Endereco;
        public string Numero;
        public string Complemento;
        public string Bairro;
        public int CodigoMunicipio;
        [XmlIgnore]
        public bool CodigoMunicipioSpecified;
        public string Uf;
        /// <summary>
        /// CodigoPais and CodigoMunicipio are written only when their Specified flags are set.
        /// </summary>
        public int CodigoPais;
        [XmlIgnore]
        public bool CodigoPaisSpecified;
        /// <summary>
        /// Cep is a string here and an int in the city's tcEndereco.
        /// </summary>
        public string Cep;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcContato
    {
        public string Telefone;
        public string Email;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcDadosIntermediario
    {
        /// <summary>
        /// Intermediary identity is nested one level down here, while the city's reply type puts
        /// CpfCnpj and InscricaoMunicipal directly beside RazaoSocial.
        /// </summary>
        public tcIdentificacaoIntermediario IdentificacaoIntermediario;
        public string RazaoSocial;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcIdentificacaoIntermediario
    {
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcDadosConstrucaoCivil
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class ConsultarLoteRpsEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        public string Protocolo;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class ConsultarNfseRpsEnvio
    {
        public tcIdentificacaoRps IdentificacaoRps;
        public tcIdentificacaoPrestador Prestador;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class ConsultarNfseFaixaEnvio
    {
        public tcIdentificacaoPrestador Prestador;
        /// <summary>
        /// Faixa declares only NumeroNfseInicial, so any other Faixa child is skipped when read.
        /// </summary>
        public ConsultarNfseFaixaEnvioFaixa Faixa;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarNfseFaixaEnvioFaixa
    {
        /// <summary>
        /// A number kept as a string, so values beyond any integer type still fit.
        /// </summary>
        [XmlElement(DataType = "nonNegativeInteger")]
        public string NumeroNfseInicial;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class CancelarNfseEnvio
    {
        public tcPedidoCancelamento Pedido;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcPedidoCancelamento
    {
        /// <summary>
        /// Pedido, then InfPedidoCancelamento, mirror the city's cancellation nesting level for
        /// level.
        /// </summary>
        public tcInfPedidoCancelamento InfPedidoCancelamento;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcInfPedidoCancelamento
    {
        public tcIdentificacaoNfse IdentificacaoNfse;
        public string CodigoCancelamento;
        /// <summary>
        /// An xs:ID attribute that a signature can use as its "#" reference, as AssinaXML does with
        /// an Id.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcIdentificacaoNfse
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Numero;
        /// <summary>
        /// A CPF/CNPJ choice here, against a plain Cnpj in the city's tcIdentificacaoNfse.
        /// </summary>
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        public int CodigoMunicipio;
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class EnviarLoteRpsResposta
    {
        /// <summary>
        /// Items and ItemsElementName are parallel arrays: entry i of the enum array names the
        /// element for entry i of Items, so when writing both need the same length.
        /// </summary>
        [XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items;
        [XmlIgnore]
        public ItemsChoiceType3[] ItemsElementName;
    }

    /// <summary>
    /// It has one value only, so every choice entry is a ListaMensagemRetorno.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd", IncludeInSchema = false)]
    public enum ItemsChoiceType3
    {
        ListaMensagemRetorno,
    }

    /// <summary>
    /// Also a root, so it can be serialized on its own as well as inside a reply.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class ListaMensagemRetorno
    {
        /// <summary>
        /// Repeated MensagemRetorno elements with no wrapper; an empty or null array writes none.
        /// </summary>
        [XmlElement("MensagemRetorno")]
        public tcMensagemRetorno[] MensagemRetorno;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcMensagemRetorno
    {
        public string Codigo;
        public string Mensagem;
        public string Correcao;
    }

    /// <summary>
    /// The query and cancel reply roots declare no fields, so serializing one writes just the empty
    /// root and reading one keeps nothing else.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class ConsultarLoteRpsResposta
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class ConsultarNfseRpsResposta
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class ConsultarNfseFaixaResposta
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd", IsNullable = false)]
    public class CancelarNfseResposta
    {
    }

    /// <summary>
    /// Full NFS-e data that is not reachable from the empty reply roots. It ends with a
    /// tcDeclaracaoPrestacaoServico, the same type the lot sends.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcInfNfse
    {
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Numero;
        public string CodigoVerificacao;
        public DateTime DataEmissao;
        /// <summary>
        /// NfseSubstituida is a number string and is omitted when null.
        /// </summary>
        [XmlElement(DataType = "nonNegativeInteger")]
        public string NfseSubstituida;
        public string OutrasInformacoes;
        public tcValoresNfse ValoresNfse;
        /// <summary>
        /// Written only when ValorCreditoSpecified is true.
        /// </summary>
        public decimal ValorCredito;
        [XmlIgnore]
        public bool ValorCreditoSpecified;
        public tcEndereco EnderecoPrestadorServico;
        public tcIdentificacaoOrgaoGerador OrgaoGerador;
        public tcDeclaracaoPrestacaoServico DeclaracaoPrestacaoServico;
        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcValoresNfse
    {
        public decimal BaseCalculo;
        [XmlIgnore]
        public bool BaseCalculoSpecified;
        public decimal Aliquota;
        [XmlIgnore]
        public bool AliquotaSpecified;
        public decimal ValorIss;
        [XmlIgnore]
        public bool ValorIssSpecified;
        /// <summary>
        /// ValorLiquidoNfse has no flag and is always written, unlike the three amounts above it.
        /// </summary>
        public decimal ValorLiquidoNfse;
    }

    [Serializable]
    [XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class tcIdentificacaoOrgaoGerador
    {
        /// <summary>
        /// Both fields are written when the object is non-null, with CodigoMunicipio as 0 if unset.
        /// </summary>
        public int CodigoMunicipio;
        public string Uf;
    }
}
