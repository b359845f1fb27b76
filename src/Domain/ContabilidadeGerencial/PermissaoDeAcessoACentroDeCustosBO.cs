/*
 * Pairs a user id with a cost center id on top of BasicBO; both setters store the value and call
 * OnPropertyChanged only when it differs, so reassigning the same id does nothing.
 */
namespace Domain.ContabilidadeGerencial
{
    public class PermissaoDeAcessoACentroDeCustosBO : BasicBO
    {
        #region Membros

        private int idCentroDeCustos;
        private int idUsuario;

        #endregion

        #region Propriedades

        public int IdCentroDeCustos
        {
            get { return idCentroDeCustos; }
            set
            {
                if (idCentroDeCustos == value) { return; }
                idCentroDeCustos = value;
                OnPropertyChanged(Jr.IdCentroDeCustos);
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
