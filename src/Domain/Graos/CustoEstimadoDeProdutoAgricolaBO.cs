/*
 * Holds an estimated unit cost for a product in one agricultural year and crop (Safra), with
 * setters that skip unchanged values and raise change notifications. The AnoAgricola object is
 * loaded from the repository on first read and cached until IdAnoAgricola changes. Atualiza copies
 * a DTO into the object through those setters.
 */
using System;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;

namespace Domain.Graos
{
    public class CustoEstimadoDeProdutoAgricolaBO: BasicBO
    {
        #region [ Campos privados ]

        private int idAnoAgricola;
        private AnoAgricolaBO anoAgricola;
        private int idProduto;
        private string safra;
        private decimal custoUnitario;

        #endregion

        #region [ Propriedades públicas ]

        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }

            set
            {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                // The cache is cleared before notifying, so a handler that reads AnoAgricola
                // during the notification already gets the new year.
                anoAgricola = null;
                OnPropertyChanged(() => AnoAgricola);
                OnPropertyChanged(() => IdAnoAgricola);
            }
        }

        public int IdProduto
        {
            get { return idProduto; }

            set
            {
                if (idProduto == value) return;
                idProduto = value;
                OnPropertyChanged(() => IdProduto);
            }
        }

        public string Safra
        {
            get { return safra; }

            set
            {
                // Ordinal comparison is case-sensitive, and two nulls count as equal.
                if (string.Equals(safra, value, StringComparison.Ordinal)) return;
                safra = value;
                OnPropertyChanged(() => Safra);
            }
        }

        public decimal CustoUnitario
        {
            get { return custoUnitario; }

            set
            {
                if (decimal.Equals(custoUnitario, value)) return;
                custoUnitario = value;
                OnPropertyChanged(() => CustoUnitario);
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null) return anoAgricola;
                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricola);
                // A missing year throws instead of returning null. The field stays null, so the
                // next read queries the repository again.
                if (anoAgricola == null) throw new Exception("Ano agrícola não encontrado!");
                anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;
                return anoAgricola;
            }
        }

        #endregion

        #region [ Métodos públicos ]

        /// <summary>
        /// Every field, including Id and TimeStamp, is overwritten from the DTO. Because the
        /// setters are used, only values that actually differ raise notifications, and a new
        /// IdAnoAgricola discards the cached year.
        /// </summary>
        public void Atualiza(CustoEstimadoDeProdutoAgricolaDTO custoDTO)
        {
            Id = custoDTO.Id;
            IdAnoAgricola = custoDTO.IdAnoAgricola;
            IdProduto = custoDTO.IdProduto;
            Safra = custoDTO.Safra;
            CustoUnitario = custoDTO.CustoUnitario;
            TimeStamp = custoDTO.TimeStamp;
        }

        #endregion
    }
}
