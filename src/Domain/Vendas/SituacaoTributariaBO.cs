/*
 * Holds one tax-situation record whose nine values each raise a change notification when they
 * actually change, and refreshes them in bulk from a transfer object. Every setter compares the
 * incoming value with the stored field, returns early when they match, and otherwise stores the
 * value and then calls the inherited OnPropertyChanged with the matching PropertyNames entry.
 * Atualiza goes through these setters instead of the fields, so a refresh notifies only for the
 * values that differ.
 */
using Infra;


namespace Domain.Vendas
{
    public class SituacaoTributariaBO : BasicBO
    {
        /// <summary>
        /// Backing fields read and written only by the properties below; writing them directly
        /// would skip the change notification.
        /// </summary>
        private string cst;
        private string descricao;
        private bool isIbsCbs;
        private bool isIbsCbsMono;
        private bool isRed;
        private bool isDif;
        private bool isTransfCred;
        private bool isCredPresIbsZfm;
        private bool isAjusteCompet;
        public string Cst
        {
            get
            {
                return cst;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                // Ordinal comparison is case-sensitive, so changing "abc" to "ABC" stores the
                // value and notifies, while two nulls count as equal and cause no notification.
                if (string.Equals(cst, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                // The field is updated before the notification so that anything handling it reads
                // the new value through the getter.
                cst = value;
                instance.OnPropertyChanged(PropertyNames.Cst);
            }
        }
        /// <summary>
        /// Follows the same ordinal equality check and notification order as Cst.
        /// </summary>
        public string Descricao
        {
            get
            {
                return descricao;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (string.Equals(descricao, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                descricao = value;
                instance.OnPropertyChanged(PropertyNames.Descricao);
            }
        }
        /// <summary>
        /// This and the boolean properties after it share one pattern: setting the current value
        /// again returns at once, and only a true/false flip notifies.
        /// </summary>
        public bool IsIBSCBS
        {
            get
            {
                return isIbsCbs;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (isIbsCbs == value)
                {
                    return;
                }
                isIbsCbs = value;
                instance.OnPropertyChanged(PropertyNames.IsIBSCBS);
            }
        }
        public bool IsIBSCBSMono
        {
            get
            {
                return isIbsCbsMono;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (isIbsCbsMono == value)
                {
                    return;
                }
                isIbsCbsMono = value;
                instance.OnPropertyChanged(PropertyNames.IsIBSCBSMono);
            }
        }
        public bool IsRed
        {
            get
            {
                return isRed;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (isRed == value)
                {
                    return;
                }
                isRed = value;
                instance.OnPropertyChanged(PropertyNames.IsRed);
            }
        }
        public bool IsDif
        {
            get
            {
                return isDif;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (isDif == value)
                {
                    return;
                }
                isDif = value;
                instance.OnPropertyChanged(PropertyNames.IsDif);
            }
        }
        public bool IsTransfCred
        {
            get
            {
                return isTransfCred;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (isTransfCred == value)
                {
                    return;
                }
                isTransfCred = value;
                instance.OnPropertyChanged(PropertyNames.IsTransfCred);
            }
        }
        public bool IsCredPresIBSZFM
        {
            get
            {
                return isCredPresIbsZfm;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (isCredPresIbsZfm == value)
                {
                    return;
                }
                isCredPresIbsZfm = value;
                instance.OnPropertyChanged(PropertyNames.IsCredPresIBSZFM);
            }
        }
        public bool IsAjusteCompet
        {
            get
            {
                return isAjusteCompet;
            }
            set
            {
                SituacaoTributariaBO instance = this;
                if (isAjusteCompet == value)
                {
                    return;
                }
                isAjusteCompet = value;
                instance.OnPropertyChanged(PropertyNames.IsAjusteCompet);
            }
        }
        /// <summary>
        /// Copies every value from the transfer object into this instance; with five of nine values
        /// differing, exactly five notifications fire, in the order the assignments appear.
        /// </summary>
        public void Atualiza(DataTransfer.DTO.SituacaoTributariaDTO codigoDTO)
        {
            // A null transfer object throws on this first read, before any value has been changed.
            Cst = codigoDTO.Cst;
            Descricao = codigoDTO.Descricao;
            IsIBSCBS = codigoDTO.IsIbsCbs;
            IsIBSCBSMono = codigoDTO.IsIbsCbsMono;
            IsRed = codigoDTO.IsRed;
            IsDif = codigoDTO.IsDif;
            IsTransfCred = codigoDTO.IsTransfCred;
            IsCredPresIBSZFM = codigoDTO.IsCredPresIBSZFM;
            IsAjusteCompet = codigoDTO.IsAjusteCompet;
            // TimeStamp comes from the base class and is copied last, after all property
            // notifications for this refresh have been raised.
            TimeStamp = codigoDTO.TimeStamp;
        }
    }
}
