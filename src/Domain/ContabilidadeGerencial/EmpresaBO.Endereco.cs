/*
 * Holds one address of a company, nested inside EmpresaBO, with change-checked setters, a lazily
 * loaded municipality and three composed address strings. Each setter returns early when the new
 * value equals the stored one, using ordinal comparison for strings. Otherwise it stores the value
 * and calls ln for the property and for every composed string that reads it. The municipality is
 * fetched through repositorio on first read and cached until IdMunicipio changes. EmpresaChanged
 * is the handler EmpresaBO attaches to its own PropertyChanged event, so the owner's Id and
 * Repositorio reach each address it holds.
 */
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
            /// <summary>
            /// Copied from the owning EmpresaBO by AdicionaEndereco, and updated again by
            /// EmpresaChanged when the owner reports an Id change.
            /// </summary>
            private int idEmpresa;
            public int IdEmpresa
            {
                get
                {
                    return idEmpresa;
                }

                set
                {
                    // A same-value assignment returns here, so ln is not called for a write that
                    // changes nothing. Every setter in this class follows this pattern.
                    if (idEmpresa == value)
                        return;
                    idEmpresa = value;
                    this.ln(jr.IdEmpresa);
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
                    // The comparison is ordinal, so a change in letter case alone still counts as
                    // a change.
                    if (string.Equals(logradouro, value, StringComparison.Ordinal))
                        return;
                    logradouro = value;
                    // Logradouro is read by all three composed strings, so ln is called for each
                    // of them as well as for the property itself.
                    this.ln(jr.EnderecoCompleto);
                    this.ln(jr.EnderecoComMunicipioEEstado);
                    this.ln(jr.EnderecoComMunicipioEstadoECep);
                    this.ln(jr.Logradouro);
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
                    if (string.Equals(numero, value, StringComparison.Ordinal))
                        return;
                    numero = value;
                    // Numero, Complemento and Bairro are read by EnderecoCompleto and so by all
                    // three composed strings, the same as Logradouro.
                    this.ln(jr.EnderecoCompleto);
                    this.ln(jr.EnderecoComMunicipioEEstado);
                    this.ln(jr.EnderecoComMunicipioEstadoECep);
                    this.ln(jr.Numero);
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
                    if (string.Equals(complemento, value, StringComparison.Ordinal))
                        return;
                    complemento = value;
                    this.ln(jr.EnderecoCompleto);
                    this.ln(jr.EnderecoComMunicipioEEstado);
                    this.ln(jr.EnderecoComMunicipioEstadoECep);
                    this.ln(jr.Complemento);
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
                    if (string.Equals(bairro, value, StringComparison.Ordinal))
                        return;
                    bairro = value;
                    this.ln(jr.EnderecoCompleto);
                    this.ln(jr.EnderecoComMunicipioEEstado);
                    this.ln(jr.EnderecoComMunicipioEstadoECep);
                    this.ln(jr.Bairro);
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
                    if (string.Equals(cep, value, StringComparison.Ordinal))
                        return;
                    cep = value;
                    // Cep appears only in EnderecoComMunicipioEstadoECep, so that is the only
                    // composed string passed to ln here.
                    this.ln(jr.EnderecoComMunicipioEstadoECep);
                    this.ln(jr.Cep);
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
                    if (isCorrespondencia == value)
                        return;
                    isCorrespondencia = value;
                    // The address-role flags below feed no composed string, so each one calls ln
                    // only for itself.
                    this.ln(jr.IsCorrespondencia);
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
                    if (isEntrega == value)
                        return;
                    isEntrega = value;
                    this.ln(jr.IsEntrega);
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
                    if (isCobranca == value)
                        return;
                    isCobranca = value;
                    this.ln(jr.IsCobranca);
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
                    if (isFaturamento == value)
                        return;
                    isFaturamento = value;
                    this.ln(jr.IsFaturamento);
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
                    if (isSede == value)
                        return;
                    isSede = value;
                    this.ln(jr.IsSede);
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
                    if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal))
                        return;
                    inscricaoEstadual = value;
                    this.ln(jr.InscricaoEstadual);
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
                    if (string.Equals(roteiro, value, StringComparison.Ordinal))
                        return;
                    roteiro = value;
                    this.ln(jr.Roteiro);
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
                    if (idMunicipio == value)
                        return;
                    idMunicipio = value;
                    // A new municipality changes the name and state abbreviation in both longer
                    // strings, so those strings are passed to ln along with Municipio.
                    this.ln(jr.Municipio);
                    this.ln(jr.EnderecoComMunicipioEEstado);
                    this.ln(jr.EnderecoComMunicipioEstadoECep);
                    this.ln(jr.IdMunicipio);
                    // Clearing the cache makes the next Municipio read fetch the new municipality.
                    // When the id is unchanged, the early return above keeps the cached one.
                    municipio = null;
                }
            }
            /// <summary>
            /// Cache for the Municipio getter; null means the municipality is not loaded yet.
            /// </summary>
            private MunicipioBO municipio;
            public MunicipioBO Municipio
            {
                get
                {
                    // Returns the cached instance without touching the repository, so the several
                    // reads per address made by AsEmpresaDTO cost one lookup.
                    if (municipio != null)
                    {
                        return municipio;
                    }
                    // The repository arrives through AdicionaEndereco or EmpresaChanged. An
                    // address read before either has run throws here.
                    if (repositorio == null)
                    {
                        throw new Exception("Repositório não disponível!");
                    }

                    municipio = repositorio.Municipios.ConsultaMunicipio(idMunicipio);

                    // A lookup that finds nothing throws instead of caching null, so the next read
                    // asks the repository again.
                    if (municipio == null)
                    {
                        throw new Exception($"Município {idMunicipio} não encontrado!");
                    }

                    // Gives the loaded municipality this address's repository only when it has
                    // none of its own, so a repository already set on the municipality is kept.
                    municipio.Repositorio = municipio.Repositorio ?? repositorio;

                    return municipio;
                }
            }
            /// <summary>
            /// Joins the non-blank parts in order, skipping any that are null or whitespace-only,
            /// and appends the kept parts untrimmed. Example: Logradouro "Rua A", Numero "10",
            /// Complemento null and Bairro "Centro" give "Rua A, 10 - Centro". A blank Logradouro
            /// leaves a leading separator, so a Numero of "10" alone gives ", 10", and all blank
            /// parts give an empty string.
            /// </summary>
            public string EnderecoCompleto { get { string endereco = string.Empty; if (Logradouro != null && Logradouro.Trim().Length > 0) endereco += Logradouro; if (Numero != null && Numero.Trim().Length > 0) endereco += ", " + Numero; if (Complemento != null && Complemento.Trim().Length > 0) endereco += " - " + Complemento; if (Bairro != null && Bairro.Trim().Length > 0) endereco += " - " + Bairro; return endereco; } }
            /// <summary>
            /// Reads Municipio, so this string and the next throw when no repository is available
            /// or the municipality is not found.
            /// </summary>
            public string EnderecoComMunicipioEEstado { get { return this.EnderecoCompleto + " - " + this.Municipio.Nome + " - " + this.Municipio.Estado.Sigla; } }
            /// <summary>
            /// Cep is appended as is, so a null Cep leaves the string ending in " - ".
            /// </summary>
            public string EnderecoComMunicipioEstadoECep { get { return this.EnderecoCompleto + " - " + this.Municipio.Nome + " - " + this.Municipio.Estado.Sigla + " - " + this.Cep; } }

            /// <summary>
            /// Handler that AdicionaEndereco wires to the owner's PropertyChanged and
            /// RemoveEndereco detaches. The sender is cast with as, so a sender that is not an
            /// EmpresaBO gives null and the member access throws. Any other property name is
            /// ignored.
            /// </summary>
            public void EmpresaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdEmpresa = (sender as EmpresaBO).Id;
                        break;
                    case "Repositorio":
                        // Writes the field directly instead of going through the Repositorio
                        // setter. An already cached municipality keeps the repository it was
                        // loaded with.
                        this.repositorio = (sender as EmpresaBO).Repositorio;
                        break;
                }
            }
        }
    }
}
#pragma warning restore 1591
#endregion DOMINIO
