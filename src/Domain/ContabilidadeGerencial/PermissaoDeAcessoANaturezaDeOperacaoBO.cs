/*
 * Pairs a user id with an IdNatureza value on top of BasicBO; each setter stores and calls
 * OnPropertyChanged only when the new id differs from the stored one.
 */
namespace Domain.ContabilidadeGerencial
{
    public class PermissaoDeAcessoANaturezaDeOperacaoBO : BasicBO
    {
        #region Membros

        private int idNatureza;
        private int idUsuario;

        #endregion

        #region Propriedades

        public int IdNatureza
        {
            get { return idNatureza; }
            set
            {
                if (idNatureza == value) { return; }
                idNatureza = value;
                OnPropertyChanged(Jr.IdNatureza);
            }
        }

        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value) { return; }
                idUsuario = value;
                OnPropertyChanged(Jr.IdUsuario);
            }
        }
        #endregion
    }
}
