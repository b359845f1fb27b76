#region DOMINIO DE: Cadastro.Endereco
namespace Domain.ContabilidadeGerencial
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Infra;
    using DataTransfer.DTO;
    using Domain.Financeiro;

    public partial class EmpresaBO : BasicBO
    {
        [DataContract(Namespace = "http://www.zensanor.com.br/dalsanor/", IsReference = true)]
        public class Endereco : BasicBO
        {
            private int fsj;
            public int IdEmpresa
            {
                get
                {
                    return fsj;
                }

                set
                {
                    var _this = this;
                    if (fsj == value)
                        return;
                    fsj = value;
                    _this.ln(jr.IdEmpresa);
                }
            }
            private string fsk;
            public string Logradouro
            {
                get
                {
                    return fsk;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(fsk, value, StringComparison.Ordinal))
                        return;
                    fsk = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Logradouro);
                }
            }
            private string fsl;
            public string Numero
            {
                get
                {
                    return fsl;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(fsl, value, StringComparison.Ordinal))
                        return;
                    fsl = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Numero);
                }
            }
            private string fsm;
            public string Complemento
            {
                get
                {
                    return fsm;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(fsm, value, StringComparison.Ordinal))
                        return;
                    fsm = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Complemento);
                }
            }
            private string fsn;
            public string Bairro
            {
                get
                {
                    return fsn;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(fsn, value, StringComparison.Ordinal))
                        return;
                    fsn = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Bairro);
                }
            }
            private string fso;
            public string Cep
            {
                get
                {
                    return fso;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(fso, value, StringComparison.Ordinal))
                        return;
                    fso = value;
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Cep);
                }
            }
            private bool fsp;
            public bool IsCorrespondencia
            {
                get
                {
                    return fsp;
                }

                set
                {
                    var _this = this;
                    if (fsp == value)
                        return;
                    fsp = value;
                    _this.ln(jr.IsCorrespondencia);
                }
            }
            private bool fsq;
            public bool IsEntrega
            {
                get
                {
                    return fsq;
                }

                set
                {
                    var _this = this;
                    if (fsq == value)
                        return;
                    fsq = value;
                    _this.ln(jr.IsEntrega);
                }
            }
            private bool fsr;
            public bool IsCobranca
            {
                get
                {
                    return fsr;
                }

                set
                {
                    var _this = this;
                    if (fsr == value)
                        return;
                    fsr = value;
                    _this.ln(jr.IsCobranca);
                }
            }
            private bool fss;
            public bool IsFaturamento
            {
                get
                {
                    return fss;
                }

                set
                {
                    var _this = this;
                    if (fss == value)
                        return;
                    fss = value;
                    _this.ln(jr.IsFaturamento);
                }
            }
            private bool fst;
            public bool IsSede
            {
                get
                {
                    return fst;
                }

                set
                {
                    var _this = this;
                    if (fst == value)
                        return;
                    fst = value;
                    _this.ln(jr.IsSede);
                }
            }
            private string fsu;
            public string InscricaoEstadual
            {
                get
                {
                    return fsu;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(fsu, value, StringComparison.Ordinal))
                        return;
                    fsu = value;
                    _this.ln(jr.InscricaoEstadual);
                }
            }
            private string fsv;
            public string Roteiro
            {
                get
                {
                    return fsv;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(fsv, value, StringComparison.Ordinal))
                        return;
                    fsv = value;
                    _this.ln(jr.Roteiro);
                }
            }
            private int idMunicipio;
            public int IdMunicipio
            {
                get
                {
                    return idMunicipio;
                }

                set
                {
                    var _this = this;
                    if (idMunicipio == value)
                        return;
                    idMunicipio = value;
                    _this.ln(jr.Municipio);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.IdMunicipio);
                    municipio = null;
                }
            }
            private MunicipioBO municipio;
            public MunicipioBO Municipio
            {
                get
                {
                    if (municipio != null)
                    {
                        return municipio;
                    }
                    if (repositorio == null)
                    {
                        throw new Exception("Repositório não disponível!");
                    }

                    municipio = repositorio.Municipios.ConsultaMunicipio(idMunicipio);

                    if (municipio == null)
                    {
                        throw new Exception($"Município {idMunicipio} não encontrado!");
                    }

                    municipio.Repositorio = municipio.Repositorio ?? repositorio;

                    return municipio;
                }
            }
            public string EnderecoCompleto { get { string endereco = string.Empty; if (Logradouro != null && Logradouro.Trim().Length > 0) endereco += Logradouro; if (Numero != null && Numero.Trim().Length > 0) endereco += ", " + Numero; if (Complemento != null && Complemento.Trim().Length > 0) endereco += " - " + Complemento; if (Bairro != null && Bairro.Trim().Length > 0) endereco += " - " + Bairro; return endereco; } }
            public string EnderecoComMunicipioEEstado { get { return this.EnderecoCompleto + " - " + this.Municipio.Nome + " - " + this.Municipio.Estado.Sigla; } }
            public string EnderecoComMunicipioEstadoECep { get { return this.EnderecoCompleto + " - " + this.Municipio.Nome + " - " + this.Municipio.Estado.Sigla + " - " + this.Cep; } }

            public void EmpresaChanged(object sender, PropertyChangedEventArgs e)
            {
                var _this = this;
                switch (e.PropertyName)
                {
                    case "Id":
                        _this.IdEmpresa = (sender as EmpresaBO).Id;
                        break;
                    case "Repositorio":
                        _this.repositorio = (sender as EmpresaBO).Repositorio;
                        break;
                }
            }
        }
    }
}
#pragma warning restore 1591
#endregion DOMINIO
