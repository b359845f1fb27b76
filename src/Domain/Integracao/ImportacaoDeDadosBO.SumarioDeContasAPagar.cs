/*
 * Parses the declared totals line of a payable import: record count at position 0, principal at 1,
 * total at 2 and provisioned interest at 3, separated by semicolons. Missing or blank positions
 * read as 0, so an empty summary declares zero records and zero amounts. ValidaContasAPagar
 * compares each value with what it counted and summed over the items, and records one error per
 * mismatch.
 */
using Infra;
using Infra.TypeExtension;
using System;

namespace Domain.Integracao
{
    public partial class ImportacaoDeDadosBO
    {
        public class SumarioDeContasAPagar
        {
            #region Campos nativos

            private readonly string[] campos;
            #endregion

            #region Campos virtuais

            /// <summary>
            /// For a summary starting with "3;", this returns 3, which is compared with
            /// Itens.Count.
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

            public decimal ValorPrincipal
            {
                get
                {
                    if (campos == null || campos.Length < 2)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[1]))
                        return 0;

                    return campos[1].Trim().ToDecimal();
                }
            }

            public decimal ValorTotal
            {
                get
                {
                    if (campos == null || campos.Length < 3)
                        return 0;

                    if (string.IsNullOrWhiteSpace(campos[2]))
                        return 0;

                    return campos[2].Trim().ToDecimal();
                }
            }

            public decimal ValorDosJurosProvisionados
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
            #endregion

            /// <summary>
            /// Keeps only the split. Each getter parses its position again on every read.
            /// </summary>
            public SumarioDeContasAPagar(string sumario)
            {
                campos = string.IsNullOrEmpty(sumario) ? null : sumario.Split(';');
            }
        }
    }
}
