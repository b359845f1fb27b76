/*
 * Holds one raw line of an import, identified by its Sequencia, plus views that read Dados as a
 * client/supplier, payable or receivable record. Each view is built on first access and cached, so
 * its fields reflect Dados at that moment. Setting Dados later raises a notification but does not
 * change a view already built. AdicionaItem subscribes ImportacaoChanged, so IdImportacao and the
 * repository follow the parent import.
 */
using System.ComponentModel;

namespace Domain.Integracao
{
    public partial class ImportacaoDeDadosBO
    {
        public class Item : BasicBO
        {
            #region Campos nativos

            /// <summary>
            /// Caches for the three views. Any of them can be built for the same line; which one is
            /// read depends on which validation and creation methods of the import run.
            /// </summary>
            private ClienteFornecedor clienteFornecedor;
            private ContaAPagar contaAPagar;
            private ContaAReceber contaAReceber;
            private int idImportacao;
            private int sequencia;
            private string dados;
            #endregion

            #region Campos virtuais

            public int IdImportacao
            {
                get => idImportacao;
                set
                {
                    if (idImportacao == value)
                        return;

                    idImportacao = value;

                    NotifiquePropertyChanged(NomesDePropriedades.IdImportacao);
                }
            }

            /// <summary>
            /// Line number taken from the DTO and copied into every error raised for this line.
            /// </summary>
            public int Sequencia
            {
                get => sequencia;
                set
                {
                    if (sequencia == value)
                        return;

                    sequencia = value;

                    NotifiquePropertyChanged(NomesDePropriedades.Sequencia);
                }
            }

            public string Dados
            {
                get => dados;
                set
                {
                    // Ordinal comparison, so a change in letter case counts as a new value.
                    if (string.Equals(dados, value, System.StringComparison.Ordinal))
                        return;

                    dados = value;

                    NotifiquePropertyChanged(NomesDePropriedades.Dados);
                }
            }
            #endregion

            /// <summary>
            /// The first call splits Dados into a new view, and later calls return that same
            /// instance with any ids validation wrote onto it.
            /// </summary>
            public ClienteFornecedor ClienteFornecedor
            {
                get
                {
                    if (clienteFornecedor != null)
                        return clienteFornecedor;

                    clienteFornecedor = new ClienteFornecedor(this);

                    return clienteFornecedor;
                }
            }

            public ContaAPagar ContaAPagar
            {
                get
                {
                    if (contaAPagar != null)
                        return contaAPagar;

                    contaAPagar = new ContaAPagar(this);

                    return contaAPagar;
                }
            }

            public ContaAReceber ContaAReceber
            {
                get
                {
                    if (contaAReceber != null)
                        return contaAReceber;

                    contaAReceber = new ContaAReceber(this);

                    return contaAReceber;
                }
            }

            /// <summary>
            /// Keeps IdImportacao and the repository in step with the parent after it is added. The
            /// "as" cast gives null for a sender that is not an import.
            /// </summary>
            public void ImportacaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":

                        IdImportacao = (sender as ImportacaoDeDadosBO).Id;

                        break;

                    case "Repositorio":

                        repositorio = (sender as ImportacaoDeDadosBO).Repositorio;

                        break;
                }
            }
        }
    }
}
