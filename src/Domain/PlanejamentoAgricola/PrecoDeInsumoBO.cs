/*
 * Holds the unit price of a stock item for an agricultural year and Safra, with setters that store
 * a value and report its column through InformaModificacao only when it differs from the current
 * one.
 */
namespace Domain.PlanejamentoAgricola
{
    public class PrecoDeInsumoBO : BasicBO
    {
        private int idItemDeEstoque; ///NOT NULL
        public int IdItemDeEstoque
        {
            get
            {
                return idItemDeEstoque;
            }
            set
            {
                if (idItemDeEstoque != value)
                {
                    idItemDeEstoque = value;
                    InformaModificacao(Coluna.IdItemDeEstoque);
                }
            }
        }

        private int idAnoAgricola; ///NOT NULL
        public int IdAnoAgricola
        {
            get
            {
                return idAnoAgricola;
            }
            set
            {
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
                // String != is ordinal, so a change of Safra that differs only in letter case is
                // still reported.
                if (safra != value)
                {
                    safra = value;
                    InformaModificacao(Coluna.Safra);
                }
            }
        }

        private decimal precoUnitario; ///NOT NULL
        public decimal PrecoUnitario
        {
            get
            {
                return precoUnitario;
            }
            set
            {
                // Boxed decimals compare by value, so 12.5m and 12.50m count as equal: nothing is
                // reported and the old scale is kept.
                if (!Equals(precoUnitario, value))
                {
                    precoUnitario = value;
                    InformaModificacao(Coluna.PrecoUnitario);
                }
            }
        }
    }
}
