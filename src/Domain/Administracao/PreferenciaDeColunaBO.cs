using System;

namespace Domain.Administracao {
    /// <summary>
    /// Preferência do usuário define se uma determinada coluna de uma determinada tela
    /// deverá ser visível ou não
    /// </summary>
    public class PreferenciaDeColunaBO : BasicBO {
        private int idUsuario;
        private string nomeDaTela;
        private string nomeDaColuna;
        private bool isVisivel;

        /// <summary>
        /// Id do usuário para o qual se aplica a preferência
        /// </summary>
        public int IdUsuario {
            get {
                return idUsuario;
            }
            set {
                // Each setter skips ln when the value is unchanged. Strings are compared
                // ordinally, so a case-only difference counts as a change.
                if (idUsuario == value) {
                    return;
                }
                idUsuario = value;
                ln(Att.IdUsuario);
            }
        }
        /// <summary>
        /// Nome da tela à qual refere-se a preferência.
        /// </summary>
        public string NomeDaTela {
            get {
                return nomeDaTela;
            }
            set {
                if (string.Equals(nomeDaTela, value, StringComparison.Ordinal)) {
                    return;
                }
                nomeDaTela = value;
                ln(Att.NomeDaTela);
            }
        }
        /// <summary>
        /// Name of the column within NomeDaTela that this preference governs. It must match the
        /// screen's column name exactly, including case.
        /// </summary>
        public string NomeDaColuna {
            get {
                return nomeDaColuna;
            }
            set {
                if (string.Equals(nomeDaColuna, value, StringComparison.Ordinal)) {
                    return;
                }
                nomeDaColuna = value;
                ln(Att.NomeDaColuna);
            }
        }
        /// <summary>
        /// Indica se a coluna deve ser visível ou não
        /// </summary>
        public bool IsVisivel {
            get {
                return isVisivel;
            }
            set {
                if (isVisivel == value) {
                    return;
                }
                isVisivel = value;
                ln(Att.IsVisivel);
            }
        }
    }
}
