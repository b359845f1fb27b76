/*
 * Splits one import item's raw text on semicolons and exposes each position as a client/supplier
 * field, trimmed, or null when the position is missing or blank. Positions run from 0 (operation)
 * to 26 (NF-e e-mail), and each getter reads the split array again on every access.
 * ValidaClientesFornecedores in ImportacaoDeDadosBO checks these strings and writes Id and
 * IdMunicipio back onto the view. CriaClientesFornecedores and AlteraClientesFornecedores then
 * copy the values into a ClienteFornecedorBO through adapta. Item.ClienteFornecedor creates and
 * caches the instance, so the split reflects Dados as it stood at first access.
 */
namespace Domain.Integracao
{
    public partial class ImportacaoDeDadosBO
    {
        /// <summary>
        /// Read-only view over one Item. Apart from the split array, it only holds the two ids that
        /// validation resolves.
        /// </summary>
        public class ClienteFornecedor
        {
            #region Campos nativos

            /// <summary>
            /// Result of splitting Item.Dados once in the constructor, or null when Dados is null
            /// or empty. Every getter checks for both a null array and a short one, so a line with
            /// fewer fields gives null for the trailing fields instead of an index error.
            /// </summary>
            private readonly string[] campos;
            #endregion

            #region Campos virtuais

            /// <summary>
            /// The item this view was built from. Sequencia and error reporting read through it.
            /// </summary>
            public Item Item { get; }

            /// <summary>
            /// Line number of the item. Validation records it as SequenciaDoItem on each error
            /// raised for this record.
            /// </summary>
            public int Sequencia => Item.Sequencia;

            /// <summary>
            /// Position 0. Unlike the payable and receivable views, this layout starts directly
            /// with the operation code. Validation checks it against the allowed operation set, and
            /// the creation and change methods compare it exactly with "INCLUSAO" and "ALTERACAO".
            /// </summary>
            public string Operacao
            {
                get
                {
                    // Length < 1 means position 0 is missing. Every getter in this class follows
                    // the same pattern, comparing Length with its own index + 1.
                    if (campos == null || campos.Length < 1)
                        return null;

                    // A whitespace-only field counts as absent, so "   " becomes null rather than
                    // an empty string, and validation treats it as not informed.
                    if (string.IsNullOrWhiteSpace(campos[0]))
                        return null;

                    // Surrounding spaces are dropped, so " INCLUSAO " comes back as "INCLUSAO" and
                    // matches the exact operation comparisons.
                    return campos[0].Trim();
                }
            }

            public string Nome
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

            public string NomeFantasia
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
            /// Position 3, expected to be "0" or "1". Validation uses it to decide between pessoa
            /// jurídica and física, and so whether Cnpj or Cpf is the required document.
            /// </summary>
            public string Juridica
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
            /// Position 4. It is only checked when Juridica is "1", and must then be 14 digits with
            /// valid check digits.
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

            /// <summary>
            /// Position 5. It is only checked when Juridica is "0", and must then be 11 digits with
            /// valid check digits.
            /// </summary>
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

            /// <summary>
            /// Position 6, a 3-character country code. Validation pairs it with the CNPJ or CPF to
            /// look up registered clients/suppliers.
            /// </summary>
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

            public string InscricaoEstadual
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
            /// Position 8. It may hold several addresses separated by commas, each validated on its
            /// own, while the 255-character limit applies to the whole field.
            /// </summary>
            public string Email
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

            public string Logradouro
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

            public string Numero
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

            public string Complemento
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

            public string Bairro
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

            public string Cep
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

            public string Telefone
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

            public string Telefone1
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

            public string Telefone2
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

            public string Fax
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

            public string Rg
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

            /// <summary>
            /// Positions 19 to 21 (IsCliente, IsFornecedor, Ativo) stay as "0"/"1" strings. adapta
            /// turns "1" into true and any other value into false.
            /// </summary>
            public string IsCliente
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

            public string IsFornecedor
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

            public string Ativo
            {
                get
                {
                    if (campos == null || campos.Length < 22)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[21]))
                        return null;

                    return campos[21].Trim();
                }
            }

            public string InscricaoMunicipal
            {
                get
                {
                    if (campos == null || campos.Length < 23)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[22]))
                        return null;

                    return campos[22].Trim();
                }
            }

            /// <summary>
            /// Position 23, a 7-digit municipality code that validation resolves into IdMunicipio.
            /// </summary>
            public string CodigoMunicipio
            {
                get
                {
                    if (campos == null || campos.Length < 24)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[23]))
                        return null;

                    return campos[23].Trim();
                }
            }
            
            public string FormaDeCobranca
            {
                get
                {
                    if (campos == null || campos.Length < 25)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[24]))
                        return null;

                    return campos[24].Trim();
                }
            }

            public string EmailNotificacaoPagamentos
            {
                get
                {
                    if (campos == null || campos.Length < 26)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[25]))
                        return null;

                    return campos[25].Trim();
                }
            }

            /// <summary>
            /// Position 26, the last one read. Any extra fields after it are ignored.
            /// </summary>
            public string EmailNFe
            {
                get
                {
                    if (campos == null || campos.Length < 27)
                        return null;

                    if (string.IsNullOrWhiteSpace(campos[26]))
                        return null;

                    return campos[26].Trim();
                }
            }

            /// <summary>
            /// Id of the registered client/supplier. Validation sets it only for ALTERACAO and
            /// EXCLUSAO records found by country and document; otherwise it stays 0.
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Set by validation from the first municipality whose IBGE code equals
            /// CodigoMunicipio. It stays 0 when the code fails any check.
            /// </summary>
            public int IdMunicipio { get; set; }
            #endregion

            /// <summary>
            /// item must not be null, because its Dados is read right away.
            /// </summary>
            public ClienteFornecedor(Item item)
            {
                Item = item;

                // Example: "INCLUSAO;X; ;1" splits into four fields. Nome is "X", NomeFantasia is
                // null because it is blank, and Juridica is "1". Cnpj and every later field return
                // null because the array has only 4 entries.
                campos = string.IsNullOrEmpty(item.Dados) ? null : item.Dados.Split(';');
            }
        }
    }
}
