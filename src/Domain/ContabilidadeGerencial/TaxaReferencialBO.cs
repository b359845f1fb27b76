/*
 * Holds a name and an active flag on top of BasicBO; each setter stores and calls
 * OnPropertyChanged only on a change, with names compared ordinally, so null and empty differ.
 */
using System;

namespace Domain.ContabilidadeGerencial
{
    public class TaxaReferencialBO : BasicBO
    {
        #region Membros

        private string nome;
        private bool isAtiva;

        #endregion

        #region Propriedades

        public string Nome
        {
            get { return nome; }
            set
            {
                if (string.Equals(nome, value)) { return; }
                nome = value;
                OnPropertyChanged(Jr.Nome);
            }
        }

        public bool IsAtiva
        {
            get { return isAtiva; }
            set
            {
                if (isAtiva == value) { return; }
                isAtiva = value;
                OnPropertyChanged(Jr.IsAtiva);
            }
        }

        #endregion
    }
}
