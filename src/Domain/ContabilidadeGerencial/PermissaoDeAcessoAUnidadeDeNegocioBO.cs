/*
 * Pairs a user id with a business unit id on top of BasicBO; each setter stores the value and
 * calls OnPropertyChanged only when it differs, so repeated assignments are no-ops.
 */
namespace Domain.ContabilidadeGerencial
{
    public class PermissaoDeAcessoAUnidadeDeNegocioBO : BasicBO
    {
        #region Membros

        private int idUnidadeDeNegocio;
        private int idUsuario;

        #endregion

        #region Propriedades

        public int IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (idUnidadeDeNegocio == value) { return; }
                idUnidadeDeNegocio = value;
                OnPropertyChanged(Jr.IdUnidadeDeNegocio);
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
