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
            private int idEmpresa;
            public int IdEmpresa
            {
                get
                {
                    return idEmpresa;
                }

                set
                {
                    var _this = this;
                    if (idEmpresa == value)
                        return;
                    idEmpresa = value;
                    _this.ln(jr.IdEmpresa);
                }
            }
            private string logradouro;
            public string Logradouro
            {
                get
                {
                    return logradouro;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(logradouro, value, StringComparison.Ordinal))
                        return;
                    logradouro = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Logradouro);
                }
            }
            private string numero;
            public string Numero
            {
                get
                {
                    return numero;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(numero, value, StringComparison.Ordinal))
                        return;
                    numero = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Numero);
                }
            }
            private string complemento;
            public string Complemento
            {
                get
                {
                    return complemento;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(complemento, value, StringComparison.Ordinal))
                        return;
                    complemento = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Complemento);
                }
            }
            private string bairro;
            public string Bairro
            {
                get
                {
                    return bairro;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(bairro, value, StringComparison.Ordinal))
                        return;
                    bairro = value;
                    _this.ln(jr.EnderecoCompleto);
                    _this.ln(jr.EnderecoComMunicipioEEstado);
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Bairro);
                }
            }
            private string cep;
            public string Cep
            {
                get
                {
                    return cep;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(cep, value, StringComparison.Ordinal))
                        return;
                    cep = value;
                    _this.ln(jr.EnderecoComMunicipioEstadoECep);
                    _this.ln(jr.Cep);
                }
            }
            private bool isCorrespondencia;
            public bool IsCorrespondencia
            {
                get
                {
                    return isCorrespondencia;
                }

                set
                {
                    var _this = this;
                    if (isCorrespondencia == value)
                        return;
                    isCorrespondencia = value;
                    _this.ln(jr.IsCorrespondencia);
                }
            }
            private bool isEntrega;
            public bool IsEntrega
            {
                get
                {
                    return isEntrega;
                }

                set
                {
                    var _this = this;
                    if (isEntrega == value)
                        return;
                    isEntrega = value;
                    _this.ln(jr.IsEntrega);
                }
            }
            private bool isCobranca;
            public bool IsCobranca
            {
                get
                {
                    return isCobranca;
                }

                set
                {
                    var _this = this;
                    if (isCobranca == value)
                        return;
                    isCobranca = value;
                    _this.ln(jr.IsCobranca);
                }
            }
            private bool isFaturamento;
            public bool IsFaturamento
            {
                get
                {
                    return isFaturamento;
                }

                set
                {
                    var _this = this;
                    if (isFaturamento == value)
                        return;
                    isFaturamento = value;
                    _this.ln(jr.IsFaturamento);
                }
            }
            private bool isSede;
            public bool IsSede
            {
                get
                {
                    return isSede;
                }

                set
                {
                    var _this = this;
                    if (isSede == value)
                        return;
                    isSede = value;
                    _this.ln(jr.IsSede);
                }
            }
            private string inscricaoEstadual;
            public string InscricaoEstadual
            {
                get
                {
                    return inscricaoEstadual;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal))
                        return;
                    inscricaoEstadual = value;
                    _this.ln(jr.InscricaoEstadual);
                }
            }
            private string roteiro;
            public string Roteiro
            {
                get
                {
                    return roteiro;
                }

                set
                {
                    var _this = this;
                    if (string.Equals(roteiro, value, StringComparison.Ordinal))
                        return;
                    roteiro = value;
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
