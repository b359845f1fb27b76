/*
 * Stores the payroll parameters: a ledger account id, a supplier id and a flag for grouping by
 * CEI. Each setter calls OnPropertyChanged only when the value differs. Atualiza copies all three
 * fields from a DTO through the setters, so only the fields that actually change raise
 * notifications.
 */
using Constants.VO;
using DataTransfer.DTO;

namespace Domain.Financeiro
{
    public class ParametroDeFolhaDePagamentoBO : BasicBO
    {
        private int idContaContabil;
        private int idFornecedor;
        private bool isAgruparPorCEI;

        public int IdContaContabil
        {
            get => idContaContabil;
            set
            {
                if (this.idContaContabil == value) return;

                this.idContaContabil = value;

                OnPropertyChanged(nameof(IdContaContabil));
            }
        }

        public int IdFornecedor
        {
            get => idFornecedor;
            set
            {
                if (this.idFornecedor == value) return;

                this.idFornecedor = value;

                OnPropertyChanged(nameof(IdFornecedor));
            }
        }

        public bool IsAgruparPorCEI
        {
            get => isAgruparPorCEI;
            set
            {
                if (this.isAgruparPorCEI == value) return;

                this.isAgruparPorCEI = value;

                OnPropertyChanged(nameof(IsAgruparPorCEI));
            }
        }

        /// <summary>
        /// The DTO must be non-null. Because assignment goes through the setters, reapplying the
        /// same DTO raises no notifications.
        /// </summary>
        public void Atualiza(ParametroDeFolhaDePagamentoDTO parametroDTO)
        {
            IdContaContabil = parametroDTO.IdContaContabil;
            IdFornecedor = parametroDTO.IdFornecedor;
            IsAgruparPorCEI = parametroDTO.IsAgruparPorCEI;
        }
    }
}
