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

        private string frg;
        public string Nome
        {
            get
            {
                return frg;
            }

            set
            {
                var _this = this;
                if (string.Equals(frg, value, StringComparison.Ordinal))
                    return;
                frg = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Nome);
            }
        }
        private string frh;
        public string Natureza
        {
            get
            {
                return frh;
            }

            set
            {
                var _this = this;
                if (string.Equals(frh, value, StringComparison.Ordinal))
                    return;
                frh = value;
                _this.ln(jr.IsJuridica);
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IsFisica);
                _this.ln(jr.CnpjCpfComRotulo);
                _this.ln(jr.Natureza);
            }
        }
        public bool IsJuridica { get { return Natureza == "JURIDICA"; } }
        public bool IsFisica { get { return Natureza == "FISICA"; } }
        private string fri;
        public string CnpjCpf
        {
            get
            {
                return fri;
            }

            set
            {
                var _this = this;
                if (string.Equals(fri, value, StringComparison.Ordinal))
                    return;
                fri = value;
                _this.ln(jr.CnpjCpfSemFormatacao);
                _this.ln(jr.CnpjCpfComRotulo);
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.CnpjCpf);
            }
        }
        public string CnpjCpfSemFormatacao { get { return CnpjCpf?.Replace(".", "").Replace("/", "").Replace("-", ""); } }
        public string CnpjCpfComRotulo { get { return string.IsNullOrEmpty(CnpjCpf) ? string.Empty : ((IsFisica ? "CPF" : "CNPJ") + " " + CnpjCpf); } }
        private string frj;
        public string CpfProdutorRural
        {
            get
            {
                return frj;
            }

            set
            {
                var _this = this;
                if (string.Equals(frj, value, StringComparison.Ordinal))
                    return;
                frj = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.CpfProdutorRural);
            }
        }
        private bool frk;
        public bool Ativa
        {
            get
            {
                return frk;
            }

            set
            {
                var _this = this;
                if (frk == value)
                    return;
                frk = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Ativa);
            }
        }
        private string frl;
        public string RazaoSocial
        {
            get
            {
                return frl;
            }

            set
            {
                var _this = this;
                if (string.Equals(frl, value, StringComparison.Ordinal))
                    return;
                frl = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.RazaoSocial);
            }
        }
        private byte[] frm;
        public byte[] Logotipo
        {
            get
            {
                return frm;
            }

            set
            {
                var _this = this;
                if (object.Equals(frm, value))
                    return;
                frm = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Logotipo);
            }
        }
        private string frn;
        public string SerieNFServicos
        {
            get
            {
                return frn;
            }

            set
            {
                var _this = this;
                if (string.Equals(frn, value, StringComparison.Ordinal))
                    return;
                frn = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.SerieNFServicos);
            }
        }
        private string fro;
        public string MunicipioNFSe
        {
            get
            {
                return fro;
            }

            set
            {
                var _this = this;
                if (string.Equals(fro, value, StringComparison.Ordinal))
                    return;
                fro = value;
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
        private string frp;
        public string OptanteSimplesNacional
        {
            get
            {
                return frp;
            }

            set
            {
                var _this = this;
                if (string.Equals(frp, value, StringComparison.Ordinal))
                    return;
                frp = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.OptanteSimplesNacional);
            }
        }
        private int? frq;
        public int? NaturezaTributacaoMunicipal
        {
            get
            {
                return frq;
            }

            set
            {
                var _this = this;
                if (Object.Equals(frq, value))
                    return;
                frq = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NaturezaTributacaoMunicipal);
            }
        }
        private int? frr;
        public int? IdRegimeTributacaoMunicipal
        {
            get
            {
                return frr;
            }

            set
            {
                var _this = this;
                if (Object.Equals(frr, value))
                    return;
                frr = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IdRegimeTributacaoMunicipal);
            }
        }
        private string frs;
        public string IncentivadorCultural
        {
            get
            {
                return frs;
            }

            set
            {
                var _this = this;
                if (string.Equals(frs, value, StringComparison.Ordinal))
                    return;
                frs = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IncentivadorCultural);
            }
        }
        private string frt;
        public string NumeroCertificadoNFSe
        {
            get
            {
                return frt;
            }

            set
            {
                var _this = this;
                if (string.Equals(frt, value, StringComparison.Ordinal))
                    return;
                frt = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NumeroCertificadoNFSe);
            }
        }
        private string fru;
        public string AtividadePrincipal
        {
            get
            {
                return fru;
            }

            set
            {
                var _this = this;
                if (string.Equals(fru, value, StringComparison.Ordinal))
                    return;
                fru = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.AtividadePrincipal);
            }
        }
        private string frv;
        public string Telefone
        {
            get
            {
                return frv;
            }

            set
            {
                var _this = this;
                if (string.Equals(frv, value, StringComparison.Ordinal))
                    return;
                frv = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Telefone);
            }
        }
        private string frw;
        public string Email
        {
            get
            {
                return frw;
            }

            set
            {
                var _this = this;
                if (string.Equals(frw, value, StringComparison.Ordinal))
                    return;
                frw = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Email);
            }
        }
        private string frx;
        public string NomeCertificadoNFe
        {
            get
            {
                return frx;
            }

            set
            {
                var _this = this;
                if (string.Equals(frx, value, StringComparison.Ordinal))
                    return;
                frx = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NomeCertificadoNFe);
            }
        }
        private int fry;
        public int CodigoRegimeTributario
        {
            get
            {
                return fry;
            }

            set
            {
                var _this = this;
                if (fry == value)
                    return;
                fry = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.CodigoRegimeTributario);
            }
        }
        private bool frz;
        public bool ControlarComprasPorEmpenho
        {
            get
            {
                return frz;
            }

            set
            {
                var _this = this;
                if (frz == value)
                    return;
                frz = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.ControlarComprasPorEmpenho);
            }
        }
        private int? fsa;
        public int? IdEmpresaPrincipal
        {
            get
            {
                return fsa;
            }

            set
            {
                var _this = this;
                if (Object.Equals(fsa, value))
                    return;
                fsa = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IdEmpresaPrincipal);
            }
        }
        private string fsb;
        public string UrlWebServiceNFSe
        {
            get
            {
                return fsb;
            }

            set
            {
                var _this = this;
                if (string.Equals(fsb, value, StringComparison.Ordinal))
                    return;
                fsb = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.UrlWebServiceNFSe);
            }
        }
        private string fsc;
        public string UrlWebServiceHomologacaoNFSe
        {
            get
            {
                return fsc;
            }

            set
            {
                var _this = this;
                if (string.Equals(fsc, value, StringComparison.Ordinal))
                    return;
                fsc = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.UrlWebServiceHomologacaoNFSe);
            }
        }
        private bool fsd;
        public bool IsAmbienteDeProducaoNFSe
        {
            get
            {
                return fsd;
            }

            set
            {
                var _this = this;
                if (fsd == value)
                    return;
                fsd = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IsAmbienteDeProducaoNFSe);
            }
        }
        private string fse;
        public string SenhaWebServiceNFSe
        {
            get
            {
                return fse;
            }

            set
            {
                var _this = this;
                if (string.Equals(fse, value, StringComparison.Ordinal))
                    return;
                fse = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.SenhaWebServiceNFSe);
            }
        }
        private bool fsf;
        public bool IsPossuiIncentivoFiscalMunicipio
        {
            get
            {
                return fsf;
            }

            set
            {
                var _this = this;
                if (fsf == value)
                    return;
                fsf = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.IsPossuiIncentivoFiscalMunicipio);
            }
        }
        public List<int> IdsUsuariosAutorizados { get; } = new List<int>();
        public List<Endereco> Enderecos { get; } = new List<Endereco>();
        private string fsg;
        public string NumeroCertificadoCTe
        {
            get
            {
                return fsg;
            }

            set
            {
                var _this = this;
                if (string.Equals(fsg, value, StringComparison.Ordinal))
                    return;
                fsg = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.NumeroCertificadoCTe);
            }
        }
        private string fsh;
        public string Rntrc
        {
            get
            {
                return fsh;
            }

            set
            {
                var _this = this;
                if (string.Equals(fsh, value, StringComparison.Ordinal))
                    return;
                fsh = value;
                _this.ln(jr.AsEmpresaDTO);
                _this.ln(jr.Rntrc);
            }
        }
        private string fsi;
        public string NumeroGGN
        {
            get
            {
                return fsi;
            }

            set
            {
                var _this = this;
                if (string.Equals(fsi, value, StringComparison.Ordinal))
                    return;
                fsi = value;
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
