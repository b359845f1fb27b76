/*
 * Holds IdLocalDeArmazenagem and IdUsuario as two integers on top of BasicBO.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Domain.ContabilidadeGerencial
{
    public class PermissaoDeAcessoALocalDeArmazenagemBO : BasicBO
    {
        private int _idlocaldearmazenagem;

        public int IdLocalDeArmazenagem
        {
            get { return _idlocaldearmazenagem; }
            // Because of the check before storing, an equal id leaves the object unchanged and
            // makes no OnPropertyChanged call; only a different id notifies.
            set { if (this._idlocaldearmazenagem != value) { this._idlocaldearmazenagem = value; this.OnPropertyChanged(Preenchimento.IdLocalDeArmazenagem); } }
        }

        private int _idusuario;

        public int IdUsuario
        {
            get { return _idusuario; }
            set { if (this._idusuario != value) { this._idusuario = value; this.OnPropertyChanged(Preenchimento.IdUsuario); } }
        }
    }
}
