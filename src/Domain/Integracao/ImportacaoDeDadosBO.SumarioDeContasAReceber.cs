/*
 * Parses the declared totals line of a receivable import: count at position 0, then principal,
 * interest, fine, other additions and discounts at 1 to 5, and the total at 6. Unlike the payable
 * summary, the total comes last, after its components, as in the item lines. Missing or blank
 * positions read as 0. ValidaContasAReceber compares each value with its own count and sums and
 * records one error per mismatch.
 */
using Infra;
using Infra.TypeExtension;
using System;

namespace Domain.Integracao
{
    public partial class ImportacaoDeDadosBO
    {
        public class SumarioDeContasAReceber
        {
            #region Campos nativos

            private readonly string[] campos;
            #endregion

            #region Campos virtuais

            /// <summary>
            /// Compared with Itens.Count, which includes lines that had errors.
            /// </summary>
            public int NumeroDeRegistros
            {
                get
                {
                    if (campos == null || campos.Length < 1)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[0]))
                        return 0;

                    return campos[0].Trim().ToInt();
                }
            }

            /// <summary>
            /// Compared with the sum of only those principals that passed their own checks, so one
            /// rejected line makes this comparison fail too.
            /// </summary>
            public decimal ValorPrincipal
            {
                get
                {
                    if (campos == null || campos.Length < 2)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[1]))
                        return 0;

                    return campos[1].ToDecimal();
                }
            }

            public decimal ValorDosJurosAReceber
            {
                get
                {
                    if (campos == null || campos.Length < 3)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[2]))
                        return 0;

                    return campos[2].ToDecimal();
                }
            }

            public decimal ValorDaMultaAReceber
            {
                get
                {
                    if (campos == null || campos.Length < 4)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[3]))
                        return 0;

                    return campos[3].ToDecimal();
                }
            }


            public decimal ValorDeOutrosAcrescimosAReceber
            {
                get
                {
                    if (campos == null || campos.Length < 5)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[4]))
                        return 0;

                    return campos[4].ToDecimal();
                }
            }

            public decimal ValorDosDescontosAAplicar
            {
                get
                {
                    if (campos == null || campos.Length < 6)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[5]))
                        return 0;

                    return campos[5].ToDecimal();
                }
            }

            /// <summary>
            /// Position 6. A summary with only six fields declares a total of 0.
            /// </summary>
            public decimal ValorTotal
            {
                get
                {
                    if (campos == null || campos.Length < 7)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[6]))
                        return 0;

                    return campos[6].ToDecimal();
                }
            }

            #endregion
            /// <summary>
            /// A null or empty summary leaves campos null, so every property returns 0.
            /// </summary>
            public SumarioDeContasAReceber(string sumario)
            {
                campos = string.IsNullOrEmpty(sumario) ? null : sumario.Split(';');
            }
        }
    }
}
