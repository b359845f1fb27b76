/*
 * Holds one validation message of an import: a number in the order errors were found, the line it
 * refers to (null for checks on the declared totals) and the text. Setters raise a change
 * notification only when the value actually changes. AdicionaErro copies the import's Id and
 * repository in and subscribes ImportacaoChanged, so the error keeps following those two values on
 * the parent.
 */
using System.ComponentModel;

namespace Domain.Integracao
{
    public partial class ImportacaoDeDadosBO
    {
        public class Erro : BasicBO
        {
            #region Campos nativos

            private int idImportacao;
            private int? sequenciaDoItem;
            private int sequencia;
            private string descricaoDoErro;
            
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

            public int? SequenciaDoItem
            {
                get => sequenciaDoItem;
                set
                {
                    // object.Equals handles null on either side of the nullable comparison.
                    if (object.Equals(sequenciaDoItem, value))
                        return;

                    sequenciaDoItem = value;

                    NotifiquePropertyChanged(NomesDePropriedades.SequenciaDoItem);
                }
            }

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

            public string DescricaoDoErro
            {
                get => descricaoDoErro;
                set
                {
                    // Ordinal comparison, so a text that differs only in letter case still counts
                    // as a change.
                    if (string.Equals(descricaoDoErro, value, System.StringComparison.Ordinal))
                        return;

                    descricaoDoErro = value;

                    NotifiquePropertyChanged(NomesDePropriedades.DescricaoDoErro);
                }
            }
            #endregion

            /// <summary>
            /// sequencia is the counter of the current validation run; for example, the third error
            /// found gets 3.
            /// </summary>
            public Erro(int sequencia, int? sequenciaDoItem, string descricao)
            {
                Sequencia = sequencia;
                SequenciaDoItem = sequenciaDoItem;
                DescricaoDoErro = descricao;
            }

            /// <summary>
            /// The "as" cast yields null for any other sender, so a sender that is not an import
            /// raising "Id" or "Repositorio" throws here.
            /// </summary>
            public void ImportacaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    // These literal names must match the property names the parent passes when it
                    // notifies. Any other property change is ignored.
                    case "Id":

                        IdImportacao = (sender as ImportacaoDeDadosBO).Id;

                        break;

                    case "Repositorio":

                        // Writes the inherited field directly instead of going through the
                        // Repositorio setter.
                        repositorio = (sender as ImportacaoDeDadosBO).Repositorio;

                        break;
                }
            }
        }
    }
}
