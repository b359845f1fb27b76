/*
 * Pairs IdEmpresa with IdUsuario on top of BasicBO. Each property calls OnPropertyChanged with its
 * own Preenchimento member only when the assigned value differs.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Domain.ContabilidadeGerencial
{
    public class PermissaoDeAcessoAEmpresaBO : BasicBO
    {
        private int _idempresa;

        public int IdEmpresa
        {
            get { return _idempresa; }
            set { if (this._idempresa != value) { this._idempresa = value; this.OnPropertyChanged(Preenchimento.IdEmpresa); } }
        }

        private int _idusuario;

        public int IdUsuario
        {
            get { return _idusuario; }
            set { if (this._idusuario != value) { this._idusuario = value; this.OnPropertyChanged(Preenchimento.IdUsuario); } }
        }
    }
}
