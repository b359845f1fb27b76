/*
 * Splits one payable-title import line on semicolons and exposes its positions as trimmed strings,
 * or null when missing or blank. The operation sits at position 1 and fields run up to position
 * 20; position 0 is never read. ValidaContasAPagar checks these strings and fills IdFornecedor and
 * IdAnoAgricola. For changes and deletions it also attaches the existing ContaAPagarBO, while
 * CriaContaAPagar attaches a new one for inclusions. adapta later parses the strings into the
 * business object, so amounts and dates travel as text until then.
 */
namespace Domain.Integracao
{
    public partial class ImportacaoDeDadosBO
    {
        /// <summary>
        /// View created and cached by Item.ContaAPagar. Only the split array is fixed;
        /// ImportacaoDeDadosBO writes the other members.
        /// </summary>
        public class ContaAPagar
        {
            #region Campos nativos

            /// <summary>
            /// Null for empty Dados. Each getter checks Length against its index + 1 before
            /// reading, so short lines give null for the missing positions.
            /// </summary>
            private readonly string[] campos;
            #endregion

            #region Campos virtuais

            public Item Item { get; }

            public int Sequencia => Item.Sequencia;

            /// <summary>
            /// Position 1, not 0 as in the client/supplier layout. For example, "X;ALTERACAO;..."
            /// gives "ALTERACAO".
            /// </summary>
            public string Operacao
            {
                get
                {
                    if (campos == null || campos.Length < 2)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[1]))
                        return null;

                    return campos[1].Trim();
                }
            }

            /// <summary>
            /// Position 2, the title's id in the source system. It is validated as up to 10 digits
            /// and used as the key that matches integration titles already stored for the business
            /// unit.
            /// </summary>
            public string IdOrigem
            {
                get
                {
                    if (campos == null || campos.Length < 3)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[2]))
                        return null;

                    return campos[2].Trim();
                }
            }

            /// <summary>
            /// Position 3. It must be the id of one of the companies the repository lists as
            /// permitted.
            /// </summary>
            public string IdEmpresa
            {
                get
                {
                    if (campos == null || campos.Length < 4)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[3]))
                        return null;

                    return campos[3].Trim();
                }
            }

            /// <summary>
            /// Positions 4 and 5. When Cnpj is present, validation neither checks nor uses Cpf.
            /// </summary>
            public string Cnpj
            {
                get
                {
                    if (campos == null || campos.Length < 5)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[4]))
                        return null;

                    return campos[4].Trim();
                }
            }

            public string Cpf
            {
                get
                {
                    if (campos == null || campos.Length < 6)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[5]))
                        return null;

                    return campos[5].Trim();
                }
            }

            public string Pais
            {
                get
                {
                    if (campos == null || campos.Length < 7)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[6]))
                        return null;

                    return campos[6].Trim();
                }
            }

            /// <summary>
            /// Position 7. It must fall within the last ten years up to today and selects the
            /// agricultural year. adapta, however, takes the title's issue date from the import's
            /// DataDaTransacao.
            /// </summary>
            public string DataEmissao
            {
                get
                {
                    if (campos == null || campos.Length < 8)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[7]))
                        return null;

                    return campos[7].Trim();
                }
            }

            /// <summary>
            /// Position 8. adapta parses it with the "dd/MM/yyyy" pattern and uses the result as
            /// both the due date and the cash-flow date.
            /// </summary>
            public string DataVencimento
            {
                get
                {
                    if (campos == null || campos.Length < 9)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[8]))
                        return null;

                    return campos[8].Trim();
                }
            }

            public string NumeroDocumento
            {
                get
                {
                    if (campos == null || campos.Length < 10)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[9]))
                        return null;

                    return campos[9].Trim();
                }
            }

            public string NumeroParcela
            {
                get
                {
                    if (campos == null || campos.Length < 11)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[10]))
                        return null;

                    return campos[10].Trim();
                }
            }

            /// <summary>
            /// Position 11. Validation accepts only currency id 1.
            /// </summary>
            public string IdMoeda
            {
                get
                {
                    if (campos == null || campos.Length < 12)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[11]))
                        return null;

                    return campos[11].Trim();
                }
            }

            public string TaxaDeCambioInicial
            {
                get
                {
                    if (campos == null || campos.Length < 13)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[12]))
                        return null;

                    return campos[12].Trim();
                }
            }

            /// <summary>
            /// Positions 13 to 15 hold principal, total and provisioned interest as decimal text.
            /// When all three are valid, validation requires principal + interest = total.
            /// </summary>
            public string ValorPrincipal
            {
                get
                {
                    if (campos == null || campos.Length < 14)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[13]))
                        return null;

                    return campos[13].Trim();
                }
            }

            public string ValorTotal
            {
                get
                {
                    if (campos == null || campos.Length < 15)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[14]))
                        return null;

                    return campos[14].Trim();
                }
            }

            public string ValorDosJurosProvisionados
            {
                get
                {
                    if (campos == null || campos.Length < 16)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[15]))
                        return null;

                    return campos[15].Trim();
                }
            }

            /// <summary>
            /// Position 16. It is optional here, but when present it must be one of the known
            /// billing forms.
            /// </summary>
            public string FormaDeCobranca
            {
                get
                {
                    if (campos == null || campos.Length < 17)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[16]))
                        return null;

                    return campos[16].Trim();
                }
            }

            /// <summary>
            /// Position 17. When present, it must be exactly 44 digits.
            /// </summary>
            public string CodigoDeBarras
            {
                get
                {
                    if (campos == null || campos.Length < 18)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[17]))
                        return null;

                    return campos[17].Trim();
                }
            }

            public string Observacoes
            {
                get
                {
                    if (campos == null || campos.Length < 19)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[18]))
                        return null;

                    return campos[18].Trim();
                }
            }

            public string IdContaCorrente
            {
                get
                {
                    if (campos == null || campos.Length < 20)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[19]))
                        return null;

                    return campos[19].Trim();
                }
            }

            public string DataDeReferencia
            {
                get
                {
                    if (campos == null || campos.Length < 21)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[20]))
                        return null;

                    return campos[20].Trim();
                }
            }

            /// <summary>
            /// Filled by validation from the agricultural year that contains the issue date. It
            /// stays 0 when that lookup was not reached or found nothing.
            /// </summary>
            public int IdAnoAgricola { get; set; }

            /// <summary>
            /// Id of the registered client/supplier matched by country and CNPJ or CPF. It stays 0
            /// when there is no match.
            /// </summary>
            public int IdFornecedor { get; set; }

            /// <summary>
            /// Exact, case-sensitive match after trimming, so "inclusao" gives false for all three
            /// flags. A null or blank Operacao also gives false.
            /// </summary>
            public bool IsInclusao => !string.IsNullOrEmpty(Operacao) && Operacao == "INCLUSAO";

            public bool IsAlteracao => !string.IsNullOrEmpty(Operacao) && Operacao == "ALTERACAO";

            public bool IsExclusao => !string.IsNullOrEmpty(Operacao) && Operacao == "EXCLUSAO";

            /// <summary>
            /// For ALTERACAO and EXCLUSAO this is the existing title loaded during validation; for
            /// INCLUSAO it is a new object set by CriaContaAPagar. It stays null until one of those
            /// runs, and the exclusion id list, AlteraContasAPagar and ContabilizaContasAPagar all
            /// read it.
            /// </summary>
            public Financeiro.ContaAPagarBO ContaAPagarBO { get; set; }
            #endregion

            /// <summary>
            /// item must not be null, because its Dados is read right away.
            /// </summary>
            public ContaAPagar(Item item)
            {
                Item = item;

                campos = string.IsNullOrEmpty(item.Dados) ? null : item.Dados.Split(';');
            }
        }
    }
}
