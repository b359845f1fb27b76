/*
 * Models a company record: change-checked properties, a list of Endereco addresses, a list of
 * authorized user ids, and conversion to and from EmpresaDTO. Each setter returns when the value
 * is unchanged; otherwise it stores the value and calls ln for the property, for AsEmpresaDTO and
 * for any derived property that reads it. AsEmpresaDTO builds a new DTO from the current state,
 * while Atualiza copies a DTO back in and rebuilds the address list, reusing addresses matched by
 * Id. Addresses added through AdicionaEndereco are subscribed to this object's PropertyChanged so
 * they follow changes reported under Id and Repositorio, and RemoveEndereco undoes that.
 */
#pragma warning disable 1591
#region DOMINIO DE: Cadastro.Empresa
namespace Domain.ContabilidadeGerencial
{
    using Constants.VO;
    using DataTransfer.DTO;
    using Domain.Financeiro;
    using Infra;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.zensanor.com.br/dalsanor/", IsReference = true)]
    public partial class EmpresaBO : BasicBO
    {
        /// <summary>
        /// Leaves every field at its default. The two lists are created by their own initializers,
        /// so they are never null.
        /// </summary>
        public EmpresaBO()
        {
        }

        private string nome;
        public string Nome
        {
            get
            {
                return nome;
            }

            set
            {
                // The comparison is ordinal and case-sensitive, and every string setter in this
                // class uses the same test.
                if (string.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                // AsEmpresaDTO is passed to ln by every setter whose value the DTO carries,
                // together with the property's own name.
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.Nome);
            }
        }
        private string natureza;
        public string Natureza
        {
            get
            {
                return natureza;
            }

            set
            {
                if (string.Equals(natureza, value, StringComparison.Ordinal))
                    return;
                natureza = value;
                // Natureza is read by IsJuridica, IsFisica and CnpjCpfComRotulo, so ln is called
                // for each of them as well.
                this.ln(jr.IsJuridica);
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.IsFisica);
                this.ln(jr.CnpjCpfComRotulo);
                this.ln(jr.Natureza);
            }
        }
        /// <summary>
        /// Both checks are exact and case-sensitive, so "juridica", a value with spaces, or null
        /// makes IsJuridica and IsFisica both false.
        /// </summary>
        public bool IsJuridica { get { return Natureza == "JURIDICA"; } }
        public bool IsFisica { get { return Natureza == "FISICA"; } }
        private string cnpjCpf;
        public string CnpjCpf
        {
            get
            {
                return cnpjCpf;
            }

            set
            {
                if (string.Equals(cnpjCpf, value, StringComparison.Ordinal))
                    return;
                cnpjCpf = value;
                // CnpjCpf drives both derived document strings below, so both are passed to ln.
                this.ln(jr.CnpjCpfSemFormatacao);
                this.ln(jr.CnpjCpfComRotulo);
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.CnpjCpf);
            }
        }
        /// <summary>
        /// Removes dots, slashes and hyphens and leaves every other character; a null CnpjCpf stays
        /// null through the ?. operator. Example: "12.345/6-7" becomes "1234567".
        /// </summary>
        public string CnpjCpfSemFormatacao { get { return CnpjCpf?.Replace(".", "").Replace("/", "").Replace("-", ""); } }
        /// <summary>
        /// Empty when CnpjCpf is null or empty. The label is CPF only when IsFisica is true, so a
        /// null or unrecognized Natureza gets CNPJ. Example: Natureza "FISICA" and CnpjCpf "123"
        /// give "CPF 123"; the stored CnpjCpf is used with its formatting intact.
        /// </summary>
        public string CnpjCpfComRotulo { get { return string.IsNullOrEmpty(CnpjCpf) ? string.Empty : ((IsFisica ? "CPF" : "CNPJ") + " " + CnpjCpf); } }
        private string cpfProdutorRural;
        public string CpfProdutorRural
        {
            get
            {
                return cpfProdutorRural;
            }

            set
            {
                if (string.Equals(cpfProdutorRural, value, StringComparison.Ordinal))
                    return;
                cpfProdutorRural = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.CpfProdutorRural);
            }
        }
        private bool ativa;
        public bool Ativa
        {
            get
            {
                return ativa;
            }

            set
            {
                if (ativa == value)
                    return;
                ativa = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.Ativa);
            }
        }
        private string razaoSocial;
        public string RazaoSocial
        {
            get
            {
                return razaoSocial;
            }

            set
            {
                if (string.Equals(razaoSocial, value, StringComparison.Ordinal))
                    return;
                razaoSocial = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.RazaoSocial);
            }
        }
        private byte[] logotipo;
        public byte[] Logotipo
        {
            get
            {
                return logotipo;
            }

            set
            {
                // object.Equals on arrays compares references. Assigning a different array with
                // identical bytes still counts as a change, and changing the stored array's
                // contents in place never reaches this setter.
                if (object.Equals(logotipo, value))
                    return;
                logotipo = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.Logotipo);
            }
        }
        private string serieNFServicos;
        public string SerieNFServicos
        {
            get
            {
                return serieNFServicos;
            }

            set
            {
                if (string.Equals(serieNFServicos, value, StringComparison.Ordinal))
                    return;
                serieNFServicos = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.SerieNFServicos);
            }
        }
        private string municipioNFSe;
        public string MunicipioNFSe
        {
            get
            {
                return municipioNFSe;
            }

            set
            {
                if (string.Equals(municipioNFSe, value, StringComparison.Ordinal))
                    return;
                municipioNFSe = value;
                this.ln(jr.AsEmpresaDTO);
                // MunicipioNFSe determines PlataformaNFSe, so PlataformaNFSe is passed to ln as
                // well.
                this.ln(jr.PlataformaNFSe);
                this.ln(jr.MunicipioNFSe);
            }
        }
        public PlataformaNFSeVO PlataformaNFSe
        {
            get
            {
                // Null when MunicipioNFSe is null or whitespace, or when MunicipioNFSeVO.Municipio
                // returns null for it. Otherwise this is the Plataforma of the matched entry.
                return string.IsNullOrWhiteSpace(MunicipioNFSe) ? null : MunicipioNFSeVO.Municipio(MunicipioNFSe)?.Plataforma;
            }
        }
        private string optanteSimplesNacional;
        public string OptanteSimplesNacional
        {
            get
            {
                return optanteSimplesNacional;
            }

            set
            {
                if (string.Equals(optanteSimplesNacional, value, StringComparison.Ordinal))
                    return;
                optanteSimplesNacional = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.OptanteSimplesNacional);
            }
        }
        private int? naturezaTributacaoMunicipal;
        public int? NaturezaTributacaoMunicipal
        {
            get
            {
                return naturezaTributacaoMunicipal;
            }

            set
            {
                // Object.Equals on the nullable ints treats two nulls as equal and a null against
                // a number as different. The other nullable setters behave the same way.
                if (Object.Equals(naturezaTributacaoMunicipal, value))
                    return;
                naturezaTributacaoMunicipal = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.NaturezaTributacaoMunicipal);
            }
        }
        private int? idRegimeTributacaoMunicipal;
        public int? IdRegimeTributacaoMunicipal
        {
            get
            {
                return idRegimeTributacaoMunicipal;
            }

            set
            {
                if (Object.Equals(idRegimeTributacaoMunicipal, value))
                    return;
                idRegimeTributacaoMunicipal = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.IdRegimeTributacaoMunicipal);
            }
        }
        private string incentivadorCultural;
        public string IncentivadorCultural
        {
            get
            {
                return incentivadorCultural;
            }

            set
            {
                if (string.Equals(incentivadorCultural, value, StringComparison.Ordinal))
                    return;
                incentivadorCultural = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.IncentivadorCultural);
            }
        }
        private string numeroCertificadoNFSe;
        public string NumeroCertificadoNFSe
        {
            get
            {
                return numeroCertificadoNFSe;
            }

            set
            {
                if (string.Equals(numeroCertificadoNFSe, value, StringComparison.Ordinal))
                    return;
                numeroCertificadoNFSe = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.NumeroCertificadoNFSe);
            }
        }
        private string atividadePrincipal;
        public string AtividadePrincipal
        {
            get
            {
                return atividadePrincipal;
            }

            set
            {
                if (string.Equals(atividadePrincipal, value, StringComparison.Ordinal))
                    return;
                atividadePrincipal = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.AtividadePrincipal);
            }
        }
        private string telefone;
        public string Telefone
        {
            get
            {
                return telefone;
            }

            set
            {
                if (string.Equals(telefone, value, StringComparison.Ordinal))
                    return;
                telefone = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.Telefone);
            }
        }
        private string email;
        public string Email
        {
            get
            {
                return email;
            }

            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal))
                    return;
                email = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.Email);
            }
        }
        private string nomeCertificadoNFe;
        public string NomeCertificadoNFe
        {
            get
            {
                return nomeCertificadoNFe;
            }

            set
            {
                if (string.Equals(nomeCertificadoNFe, value, StringComparison.Ordinal))
                    return;
                nomeCertificadoNFe = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.NomeCertificadoNFe);
            }
        }
        private int codigoRegimeTributario;
        public int CodigoRegimeTributario
        {
            get
            {
                return codigoRegimeTributario;
            }

            set
            {
                // Value-type fields compare with ==, so only a real change calls ln.
                if (codigoRegimeTributario == value)
                    return;
                codigoRegimeTributario = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.CodigoRegimeTributario);
            }
        }
        private bool controlarComprasPorEmpenho;
        public bool ControlarComprasPorEmpenho
        {
            get
            {
                return controlarComprasPorEmpenho;
            }

            set
            {
                if (controlarComprasPorEmpenho == value)
                    return;
                controlarComprasPorEmpenho = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.ControlarComprasPorEmpenho);
            }
        }
        private int? idEmpresaPrincipal;
        public int? IdEmpresaPrincipal
        {
            get
            {
                return idEmpresaPrincipal;
            }

            set
            {
                if (Object.Equals(idEmpresaPrincipal, value))
                    return;
                idEmpresaPrincipal = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.IdEmpresaPrincipal);
            }
        }
        private string urlWebServiceNFSe;
        public string UrlWebServiceNFSe
        {
            get
            {
                return urlWebServiceNFSe;
            }

            set
            {
                if (string.Equals(urlWebServiceNFSe, value, StringComparison.Ordinal))
                    return;
                urlWebServiceNFSe = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.UrlWebServiceNFSe);
            }
        }
        private string urlWebServiceHomologacaoNFSe;
        public string UrlWebServiceHomologacaoNFSe
        {
            get
            {
                return urlWebServiceHomologacaoNFSe;
            }

            set
            {
                if (string.Equals(urlWebServiceHomologacaoNFSe, value, StringComparison.Ordinal))
                    return;
                urlWebServiceHomologacaoNFSe = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.UrlWebServiceHomologacaoNFSe);
            }
        }
        private bool isAmbienteDeProducaoNFSe;
        public bool IsAmbienteDeProducaoNFSe
        {
            get
            {
                return isAmbienteDeProducaoNFSe;
            }

            set
            {
                if (isAmbienteDeProducaoNFSe == value)
                    return;
                isAmbienteDeProducaoNFSe = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.IsAmbienteDeProducaoNFSe);
            }
        }
        private string senhaWebServiceNFSe;
        public string SenhaWebServiceNFSe
        {
            get
            {
                return senhaWebServiceNFSe;
            }

            set
            {
                if (string.Equals(senhaWebServiceNFSe, value, StringComparison.Ordinal))
                    return;
                senhaWebServiceNFSe = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.SenhaWebServiceNFSe);
            }
        }
        private bool isPossuiIncentivoFiscalMunicipio;
        public bool IsPossuiIncentivoFiscalMunicipio
        {
            get
            {
                return isPossuiIncentivoFiscalMunicipio;
            }

            set
            {
                if (isPossuiIncentivoFiscalMunicipio == value)
                    return;
                isPossuiIncentivoFiscalMunicipio = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.IsPossuiIncentivoFiscalMunicipio);
            }
        }
        /// <summary>
        /// These lists are getter-only, so callers cannot replace them but can change their
        /// contents. The methods below add to them without raising any notification.
        /// </summary>
        public List<int> IdsUsuariosAutorizados { get; } = new List<int>();
        /// <summary>
        /// Fill this list through AdicionaEndereco, so each address gets IdEmpresa, the repository
        /// and the event subscription. Adding straight to the list skips all three.
        /// </summary>
        public List<Endereco> Enderecos { get; } = new List<Endereco>();
        private string numeroCertificadoCTe;
        public string NumeroCertificadoCTe
        {
            get
            {
                return numeroCertificadoCTe;
            }

            set
            {
                if (string.Equals(numeroCertificadoCTe, value, StringComparison.Ordinal))
                    return;
                numeroCertificadoCTe = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.NumeroCertificadoCTe);
            }
        }
        private string rntrc;
        public string Rntrc
        {
            get
            {
                return rntrc;
            }

            set
            {
                if (string.Equals(rntrc, value, StringComparison.Ordinal))
                    return;
                rntrc = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.Rntrc);
            }
        }
        private string numeroGGN;
        public string NumeroGGN
        {
            get
            {
                return numeroGGN;
            }

            set
            {
                if (string.Equals(numeroGGN, value, StringComparison.Ordinal))
                    return;
                numeroGGN = value;
                this.ln(jr.AsEmpresaDTO);
                this.ln(jr.NumeroGGN);
            }
        }

        /// <summary>
        /// Returns the first address in list order with IsSede set, or null when none has it. Any
        /// later address also marked IsSede is ignored.
        /// </summary>
        public Endereco EnderecoDaSede { get { return Enderecos.Where(endereco => endereco.IsSede).FirstOrDefault(); } }

        /// <summary>
        /// Builds a new EmpresaDTO and a new address list on every read, from the current property
        /// values. IdsUsuariosAutorizados is not carried into the DTO.
        /// </summary>
        public EmpresaDTO AsEmpresaDTO
        {
            get
            {
                var empresaDTO = new EmpresaDTO
                {
                    Ativa = Ativa,
                    AtividadePrincipal = AtividadePrincipal,
                    CnpjCpf = CnpjCpf,
                    CpfProdutorRural = CpfProdutorRural,
                    CodigoRegimeTributario = CodigoRegimeTributario,
                    ControlarComprasPorEmpenho = ControlarComprasPorEmpenho,
                    Email = Email,
                    Id = Id,
                    IdEmpresaPrincipal = IdEmpresaPrincipal,
                    NaturezaTributacaoMunicipal = NaturezaTributacaoMunicipal,
                    IdRegimeTributacaoMunicipal = IdRegimeTributacaoMunicipal,
                    IncentivadorCultural = IncentivadorCultural,
                    IsAmbienteDeProducaoNFSe = IsAmbienteDeProducaoNFSe,
                    IsFisica = IsFisica,
                    IsJuridica = IsJuridica,
                    IsPossuiIncentivoFiscalMunicipio = IsPossuiIncentivoFiscalMunicipio,
                    Logotipo = Logotipo,
                    MunicipioNFSe = MunicipioNFSe,
                    Natureza = Natureza,
                    Nome = Nome,
                    NomeCertificadoNFe = NomeCertificadoNFe,
                    NumeroCertificadoCTe = NumeroCertificadoCTe,
                    NumeroCertificadoNFSe = NumeroCertificadoNFSe,
                    NumeroGGN = NumeroGGN,
                    OptanteSimplesNacional = OptanteSimplesNacional,
                    RazaoSocial = RazaoSocial,
                    Rntrc = Rntrc,
                    SenhaWebServiceNFSe = SenhaWebServiceNFSe,
                    SerieNFServicos = SerieNFServicos,
                    Telefone = Telefone,
                    TimeStamp = TimeStamp,
                    UrlWebServiceNFSe = UrlWebServiceNFSe,
                    UrlWebServiceHomologacaoNFSe = UrlWebServiceHomologacaoNFSe,
                    Enderecos = new List<EmpresaDTO.Endereco>()
                };
                // Each address reads Municipio several times. The first read loads it through the
                // repository and may throw, so building the DTO fails if any address lacks a
                // repository or has an unknown IdMunicipio.
                foreach (var endereco in Enderecos)
                {
                    // NomeDoMunicipioESiglaDoEstado joins the name and state abbreviation with " -
                    // ", so name X and abbreviation Y give "X - Y". The composed address strings
                    // are not carried; the DTO receives their parts.
                    var enderecoDTO = new EmpresaDTO.Endereco
                    {
                        Bairro = endereco.Bairro,
                        Cep = endereco.Cep,
                        CodigoIbgeDoMunicipio = endereco.Municipio.CodigoIBGE,
                        CodigoTomDoMunicipio = endereco.Municipio.CodigoTom,
                        Complemento = endereco.Complemento,
                        Id = endereco.Id,
                        IdEmpresa = endereco.IdEmpresa,
                        IdMunicipio = endereco.IdMunicipio,
                        InscricaoEstadual = endereco.InscricaoEstadual,
                        IsCobranca = endereco.IsCobranca,
                        IsCorrespondencia = endereco.IsCorrespondencia,
                        IsEntrega = endereco.IsEntrega,
                        IsFaturamento = endereco.IsFaturamento,
                        IsSede = endereco.IsSede,
                        Logradouro = endereco.Logradouro,
                        NomeDoMunicipio = endereco.Municipio.Nome,
                        NomeDoMunicipioESiglaDoEstado = endereco.Municipio.Nome + " - " + endereco.Municipio.Estado.Sigla,
                        Numero = endereco.Numero,
                        Roteiro = endereco.Roteiro,
                        SiglaDoEstado = endereco.Municipio.Estado.Sigla,
                        TimeStamp = endereco.TimeStamp
                    };
                    // Addresses are added in the order of Enderecos, so the DTO keeps the
                    // in-memory order.
                    empresaDTO.Enderecos.Add(enderecoDTO);
                }
                return empresaDTO;
            }
        }

        /// <summary>
        /// Sets IdEmpresa from this company's current Id and hands over repositorio, then
        /// subscribes the address so later Id or Repositorio changes reach it. There is no
        /// duplicate check: the same instance added twice is listed twice and subscribed twice.
        /// </summary>
        public void AdicionaEndereco(Endereco endereco)
        {
            endereco.IdEmpresa = Id;
            endereco.Repositorio = repositorio;
            PropertyChanged += endereco.EmpresaChanged;
            Enderecos.Add(endereco);
        }

        /// <summary>
        /// Calls AdicionaEndereco for each item in order, enumerating the argument once.
        /// </summary>
        public void AdicionaEnderecos(IEnumerable<Endereco> enderecos)
        {
            foreach (var endereco in enderecos)
                AdicionaEndereco(endereco);
        }

        /// <summary>
        /// Does nothing for an address that is not in the list. Contains and Remove use the list's
        /// default equality, and Remove drops only the first match, so one call undoes one
        /// AdicionaEndereco.
        /// </summary>
        public void RemoveEndereco(Endereco endereco)
        {
            if (!Enderecos.Contains(endereco))
                return;
            Enderecos.Remove(endereco);
            PropertyChanged -= endereco.EmpresaChanged;
        }

        /// <summary>
        /// Passing Enderecos itself would modify the list while it is being enumerated, so Atualiza
        /// passes a copy.
        /// </summary>
        public void RemoveEnderecos(IEnumerable<Endereco> enderecos)
        {
            foreach (var endereco in enderecos)
                RemoveEndereco(endereco);
        }

        /// <summary>
        /// Adds the id without checking for duplicates, unlike CriaPermissao, which refuses an id
        /// already present.
        /// </summary>
        public void AdicionaUsuarioAutorizado(int idUsuario)
        {
            IdsUsuariosAutorizados.Add(idUsuario);
        }

        public void AdicionaUsuariosAutorizados(IEnumerable<int> idsUsuarios)
        {
            foreach (var idUsuario in idsUsuarios)
                AdicionaUsuarioAutorizado(idUsuario);
        }

        public void Atualiza(EmpresaDTO empresaDTO)
        {
            // Scalar fields go through their setters, so each changed value calls ln. TimeStamp is
            // taken from the DTO, but Id is not.
            Ativa = empresaDTO.Ativa;
            AtividadePrincipal = empresaDTO.AtividadePrincipal;
            CnpjCpf = empresaDTO.CnpjCpf;
            CpfProdutorRural = empresaDTO.CpfProdutorRural;
            CodigoRegimeTributario = empresaDTO.CodigoRegimeTributario;
            ControlarComprasPorEmpenho = empresaDTO.ControlarComprasPorEmpenho;
            Email = empresaDTO.Email;
            IdEmpresaPrincipal = empresaDTO.IdEmpresaPrincipal;
            NaturezaTributacaoMunicipal = empresaDTO.NaturezaTributacaoMunicipal;
            IdRegimeTributacaoMunicipal = empresaDTO.IdRegimeTributacaoMunicipal;
            IncentivadorCultural = empresaDTO.IncentivadorCultural;
            IsAmbienteDeProducaoNFSe = empresaDTO.IsAmbienteDeProducaoNFSe;
            IsPossuiIncentivoFiscalMunicipio = empresaDTO.IsPossuiIncentivoFiscalMunicipio;
            Logotipo = empresaDTO.Logotipo;
            MunicipioNFSe = empresaDTO.MunicipioNFSe;
            Natureza = empresaDTO.Natureza;
            Nome = empresaDTO.Nome;
            NomeCertificadoNFe = empresaDTO.NomeCertificadoNFe;
            NumeroCertificadoCTe = empresaDTO.NumeroCertificadoCTe;
            NumeroCertificadoNFSe = empresaDTO.NumeroCertificadoNFSe;
            OptanteSimplesNacional = empresaDTO.OptanteSimplesNacional;
            RazaoSocial = empresaDTO.RazaoSocial;
            Rntrc = empresaDTO.Rntrc;
            SenhaWebServiceNFSe = empresaDTO.SenhaWebServiceNFSe;
            SerieNFServicos = empresaDTO.SerieNFServicos;
            Telefone = empresaDTO.Telefone;
            TimeStamp = empresaDTO.TimeStamp;
            UrlWebServiceNFSe = empresaDTO.UrlWebServiceNFSe;
            UrlWebServiceHomologacaoNFSe = empresaDTO.UrlWebServiceHomologacaoNFSe;
            NumeroGGN = empresaDTO.NumeroGGN;

            // Saved addresses, those with an Id above zero, are indexed by Id before the list is
            // cleared so matching DTO entries can reuse them. Unsaved ones, with an Id of zero or
            // less, are simply dropped. ToDictionary throws if two listed addresses share an Id.
            var enderecosAtuais = Enderecos.Where(e => e.Id > 0).ToDictionary(e => e.Id);
            // ToList takes a copy because RemoveEndereco changes Enderecos; removing while
            // iterating the live list would throw InvalidOperationException. Afterwards the list
            // is empty and no old address is still subscribed.
            RemoveEnderecos(Enderecos.ToList());
            foreach (var enderecoDTO in empresaDTO.Enderecos)
            {
                // A DTO entry reuses the existing address only when its Id is positive and was in
                // the list. Otherwise a new Endereco is created, and the DTO's Id is not copied
                // onto it. Example: the list holds ids 5 and 7 and the DTO holds 5 and 0, so
                // address 5 is updated and kept, 7 is dropped, and a new address is created for
                // the 0 entry.
                var endereco = enderecoDTO.Id > 0 && enderecosAtuais.ContainsKey(enderecoDTO.Id) ? enderecosAtuais[enderecoDTO.Id] : new Endereco();
                endereco.Bairro = enderecoDTO.Bairro;
                endereco.Cep = enderecoDTO.Cep;
                endereco.Complemento = enderecoDTO.Complemento;
                // Setting IdMunicipio to a different value clears the address's cached
                // municipality, while the same value keeps it.
                endereco.IdMunicipio = enderecoDTO.IdMunicipio;
                endereco.InscricaoEstadual = enderecoDTO.InscricaoEstadual;
                endereco.IsCobranca = enderecoDTO.IsCobranca;
                endereco.IsCorrespondencia = enderecoDTO.IsCorrespondencia;
                endereco.IsEntrega = enderecoDTO.IsEntrega;
                endereco.IsFaturamento = enderecoDTO.IsFaturamento;
                endereco.IsSede = enderecoDTO.IsSede;
                endereco.Logradouro = enderecoDTO.Logradouro;
                endereco.Numero = enderecoDTO.Numero;
                endereco.Roteiro = enderecoDTO.Roteiro;
                // AdicionaEndereco subscribes the address again and reassigns IdEmpresa and the
                // repository, for reused and new addresses alike. The resulting list follows the
                // DTO's order.
                AdicionaEndereco(endereco);
            }
        }

        /// <summary>
        /// Returns null when the user is already in IdsUsuariosAutorizados. Otherwise it records
        /// the user and returns a new PermissaoDeAcessoAEmpresaBO for this company's Id and
        /// repository. The id is added before the object is returned, so a second call for the same
        /// user gets null.
        /// </summary>
        public PermissaoDeAcessoAEmpresaBO CriaPermissao(int idUsuario)
        {
            if (IdsUsuariosAutorizados.Contains(idUsuario))
                return null;
            IdsUsuariosAutorizados.Add(idUsuario);
            return new PermissaoDeAcessoAEmpresaBO
            {
                IdEmpresa = Id,
                IdUsuario = idUsuario,
                Repositorio = repositorio
            };
        }
    }
}
#pragma warning restore 1591
#endregion DOMINIO
