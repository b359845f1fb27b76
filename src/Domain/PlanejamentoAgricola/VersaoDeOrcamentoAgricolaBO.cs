/*
 * Holds an agricultural budget version tied to an agricultural year and Safra; each setter stores
 * a value and reports its column through InformaModificacao only when the value changes.
 */
namespace Domain.PlanejamentoAgricola
{
    public class VersaoDeOrcamentoAgricolaBO : BasicBO
    {
        private int idAnoAgricola; ///NOT NULL
        public int IdAnoAgricola
        {
            get
            {
                return idAnoAgricola;
            }
            set
            {
                // Assigning the same id again reports nothing.
                if (idAnoAgricola != value)
                {
                    idAnoAgricola = value;
                    InformaModificacao(Coluna.IdAnoAgricola);
                }
            }
        }

        private string safra; ///NOT NULL
        public string Safra
        {
            get
            {
                return safra;
            }
            set
            {
                if (safra != value)
                {
                    safra = value;
                    InformaModificacao(Coluna.Safra);
                }
            }
        }
    }
}
