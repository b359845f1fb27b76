/*
 * Holds one Cfop record on top of BasicBO: a name, a nature text and six yes/no flags. Every
 * setter compares the new value with the stored one. Only when they differ does it store the value
 * and call OnPropertyChanged with the Preenchimento member named after the property. Reassigning
 * the same value therefore raises nothing.
 */
namespace Domain.ContabilidadeGerencial
{
    public class CfopBO : BasicBO
    {
        private string _nome;
        public string Nome
        {
            get { return _nome; }
            // String != compares contents, so assigning an equal string built elsewhere does not
            // notify, while changing null to empty or empty to null does.
            set { if (this._nome != value) { this._nome = value; this.OnPropertyChanged(Preenchimento.Nome); } }
        }

        private bool _foradoestado;
        public bool ForaDoEstado
        {
            get { return _foradoestado; }
            // Bool fields start false, so setting false on a new object raises no notification;
            // the first true does.
            set { if (this._foradoestado != value) { this._foradoestado = value; this.OnPropertyChanged(Preenchimento.ForaDoEstado); } }
        }

        private bool _utilizavelemnfse;
        public bool UtilizavelEmNFSe
        {
            get { return _utilizavelemnfse; }
            set { if (this._utilizavelemnfse != value) { this._utilizavelemnfse = value; this.OnPropertyChanged(Preenchimento.UtilizavelEmNFSe); } }
        }

        private bool _utilizavelemcte;
        public bool UtilizavelEmCTe
        {
            get { return _utilizavelemcte; }
            set { if (this._utilizavelemcte != value) { this._utilizavelemcte = value; this.OnPropertyChanged(Preenchimento.UtilizavelEmCTe); } }
        }

        private bool _creditoicms;
        public bool CreditoIcms
        {
            get { return _creditoicms; }
            set { if (this._creditoicms != value) { this._creditoicms = value; this.OnPropertyChanged(Preenchimento.CreditoIcms); } }
        }

        private bool _creditoicmsst;
        public bool CreditoIcmsST
        {
            get { return _creditoicmsst; }
            set { if (this._creditoicmsst != value) { this._creditoicmsst = value; this.OnPropertyChanged(Preenchimento.CreditoIcmsST); } }
        }

        private bool _creditoipi;
        public bool CreditoIpi
        {
            get { return _creditoipi; }
            set { if (this._creditoipi != value) { this._creditoipi = value; this.OnPropertyChanged(Preenchimento.CreditoIpi); } }
        }

        private string _natureza;
        public string Natureza
        {
            get { return _natureza; }
            set { if (this._natureza != value) { this._natureza = value; this.OnPropertyChanged(Preenchimento.Natureza); } }
        }
    }
}
