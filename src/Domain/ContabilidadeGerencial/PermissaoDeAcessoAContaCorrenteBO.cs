/*
 * Holds IdContaCorrente and IdUsuario as two integers on top of BasicBO, each setter calling
 * OnPropertyChanged only on a real change.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Domain.ContabilidadeGerencial
{
    public class PermissaoDeAcessoAContaCorrenteBO : BasicBO
    {
        /// <summary>
        /// Starts at 0, so assigning 0 to a fresh object makes no OnPropertyChanged call.
        /// </summary>
        private int _idcontacorrente;

        public int IdContaCorrente
        {
            get { return _idcontacorrente; }
            set { if (this._idcontacorrente != value) { this._idcontacorrente = value; this.OnPropertyChanged(Preenchimento.IdContaCorrente); } }
        }

        private int _idusuario;

        public int IdUsuario
        {
            get { return _idusuario; }
            set { if (this._idusuario != value) { this._idusuario = value; this.OnPropertyChanged(Preenchimento.IdUsuario); } }
        }
    }
}
