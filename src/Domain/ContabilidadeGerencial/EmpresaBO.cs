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
                var _this = this;
                if (string.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Nome);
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
                var _this = this;
                if (string.Equals(natureza, value, StringComparison.Ordinal))
                    return;
                natureza = value;
                _this.ln(jr.IsJuridica);
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IsFisica);
                _this.ln(jr.CnpjCpfComRotulo);
                _this.ln(jr.Natureza);
            }
        }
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
                var _this = this;
                if (string.Equals(cnpjCpf, value, StringComparison.Ordinal))
                    return;
                cnpjCpf = value;
                _this.ln(jr.CnpjCpfSemFormatacao);
                _this.ln(jr.CnpjCpfComRotulo);
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.CnpjCpf);
            }
        }
        public string CnpjCpfSemFormatacao { get { return CnpjCpf?.Replace(".", "").Replace("/", "").Replace("-", ""); } }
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
                var _this = this;
                if (string.Equals(cpfProdutorRural, value, StringComparison.Ordinal))
                    return;
                cpfProdutorRural = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.CpfProdutorRural);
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
                var _this = this;
                if (ativa == value)
                    return;
                ativa = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Ativa);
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
                var _this = this;
                if (string.Equals(razaoSocial, value, StringComparison.Ordinal))
                    return;
                razaoSocial = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.RazaoSocial);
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
                var _this = this;
                if (object.Equals(logotipo, value))
                    return;
                logotipo = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Logotipo);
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
                var _this = this;
                if (string.Equals(serieNFServicos, value, StringComparison.Ordinal))
                    return;
                serieNFServicos = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.SerieNFServicos);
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
                var _this = this;
                if (string.Equals(municipioNFSe, value, StringComparison.Ordinal))
                    return;
                municipioNFSe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.PlataformaNFSe);
                _this.ln(jr.MunicipioNFSe);
            }
        }
        public PlataformaNFSeVO PlataformaNFSe
        {
            get
            {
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
                var _this = this;
                if (string.Equals(optanteSimplesNacional, value, StringComparison.Ordinal))
                    return;
                optanteSimplesNacional = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.OptanteSimplesNacional);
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
                var _this = this;
                if (Object.Equals(naturezaTributacaoMunicipal, value))
                    return;
                naturezaTributacaoMunicipal = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NaturezaTributacaoMunicipal);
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
                var _this = this;
                if (Object.Equals(idRegimeTributacaoMunicipal, value))
                    return;
                idRegimeTributacaoMunicipal = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IdRegimeTributacaoMunicipal);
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
                var _this = this;
                if (string.Equals(incentivadorCultural, value, StringComparison.Ordinal))
                    return;
                incentivadorCultural = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IncentivadorCultural);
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
                var _this = this;
                if (string.Equals(numeroCertificadoNFSe, value, StringComparison.Ordinal))
                    return;
                numeroCertificadoNFSe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NumeroCertificadoNFSe);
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
                var _this = this;
                if (string.Equals(atividadePrincipal, value, StringComparison.Ordinal))
                    return;
                atividadePrincipal = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.AtividadePrincipal);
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
                var _this = this;
                if (string.Equals(telefone, value, StringComparison.Ordinal))
                    return;
                telefone = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Telefone);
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
                var _this = this;
                if (string.Equals(email, value, StringComparison.Ordinal))
                    return;
                email = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Email);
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
                var _this = this;
                if (string.Equals(nomeCertificadoNFe, value, StringComparison.Ordinal))
                    return;
                nomeCertificadoNFe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NomeCertificadoNFe);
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
                var _this = this;
                if (codigoRegimeTributario == value)
                    return;
                codigoRegimeTributario = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.CodigoRegimeTributario);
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
                var _this = this;
                if (controlarComprasPorEmpenho == value)
                    return;
                controlarComprasPorEmpenho = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.ControlarComprasPorEmpenho);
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
                var _this = this;
                if (Object.Equals(idEmpresaPrincipal, value))
                    return;
                idEmpresaPrincipal = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IdEmpresaPrincipal);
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
                var _this = this;
                if (string.Equals(urlWebServiceNFSe, value, StringComparison.Ordinal))
                    return;
                urlWebServiceNFSe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.UrlWebServiceNFSe);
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
                var _this = this;
                if (string.Equals(urlWebServiceHomologacaoNFSe, value, StringComparison.Ordinal))
                    return;
                urlWebServiceHomologacaoNFSe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.UrlWebServiceHomologacaoNFSe);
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
                var _this = this;
                if (isAmbienteDeProducaoNFSe == value)
                    return;
                isAmbienteDeProducaoNFSe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IsAmbienteDeProducaoNFSe);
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
                var _this = this;
                if (string.Equals(senhaWebServiceNFSe, value, StringComparison.Ordinal))
                    return;
                senhaWebServiceNFSe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.SenhaWebServiceNFSe);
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
                var _this = this;
                if (isPossuiIncentivoFiscalMunicipio == value)
                    return;
                isPossuiIncentivoFiscalMunicipio = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IsPossuiIncentivoFiscalMunicipio);
            }
        }
        public List<int> IdsUsuariosAutorizados { get; } = new List<int>();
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
                var _this = this;
                if (string.Equals(numeroCertificadoCTe, value, StringComparison.Ordinal))
                    return;
                numeroCertificadoCTe = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NumeroCertificadoCTe);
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
                var _this = this;
                if (string.Equals(rntrc, value, StringComparison.Ordinal))
                    return;
                rntrc = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Rntrc);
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
                var _this = this;
                if (string.Equals(numeroGGN, value, StringComparison.Ordinal))
                    return;
                numeroGGN = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NumeroGGN);
            }
        }

        public Endereco EnderecoDaSede { get { return Enderecos.Where(endereco => endereco.IsSede).FirstOrDefault(); } }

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
                foreach (var endereco in Enderecos)
                {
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
                    empresaDTO.Enderecos.Add(enderecoDTO);
                }
                return empresaDTO;
            }
        }

        public void AdicionaEndereco(Endereco endereco)
        {
            endereco.IdEmpresa = Id;
            endereco.Repositorio = repositorio;
            PropertyChanged += endereco.EmpresaChanged;
            Enderecos.Add(endereco);
        }

        public void AdicionaEnderecos(IEnumerable<Endereco> enderecos)
        {
            foreach (var endereco in enderecos)
                AdicionaEndereco(endereco);
        }

        public void RemoveEndereco(Endereco endereco)
        {
            if (!Enderecos.Contains(endereco))
                return;
            Enderecos.Remove(endereco);
            PropertyChanged -= endereco.EmpresaChanged;
        }

        public void RemoveEnderecos(IEnumerable<Endereco> enderecos)
        {
            foreach (var endereco in enderecos)
                RemoveEndereco(endereco);
        }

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

            var enderecosAtuais = Enderecos.Where(e => e.Id > 0).ToDictionary(e => e.Id);
            RemoveEnderecos(Enderecos.ToList());
            foreach (var enderecoDTO in empresaDTO.Enderecos)
            {
                var endereco = enderecoDTO.Id > 0 && enderecosAtuais.ContainsKey(enderecoDTO.Id) ? enderecosAtuais[enderecoDTO.Id] : new Endereco();
                endereco.Bairro = enderecoDTO.Bairro;
                endereco.Cep = enderecoDTO.Cep;
                endereco.Complemento = enderecoDTO.Complemento;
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
                AdicionaEndereco(endereco);
            }
        }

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
