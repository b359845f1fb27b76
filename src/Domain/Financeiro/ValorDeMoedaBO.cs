/*
 * Stores a currency's buy and sell values for a date as bindable properties. Each setter raises a
 * change notification only when the new value differs, and Atualiza copies a DTO's fields in
 * through those setters.
 */
using DataTransfer.DTO;
using Infra.Binder;
using System;

namespace Domain.Financeiro
{
    public class ValorDeMoedaBO : BasicBO
    {
        public int IdMoeda
        {
            get
            {
                return idMoeda;
            }

            set
            {
                if (idMoeda != value)
                {
                    this.idMoeda = value;
                    OnPropertyChanged(Ref<ValorDeMoedaBO>.GetMemberName(x => x.IdMoeda));
                }
            }
        }

        public decimal ValorCompra
        {
            get
            {
                return valorCompra;
            }

            set
            {
                // Decimal comparison is by numeric value, so 1.0 and 1.00 are equal, and setting
                // one over the other keeps the old value and raises no notification.
                if (valorCompra != value)
                {
                    this.valorCompra = value;
                    OnPropertyChanged(Ref<ValorDeMoedaBO>.GetMemberName(x => x.ValorCompra));
                }
            }
        }

        public decimal ValorVenda
        {
            get
            {
                return valorVenda;
            }

            set
            {
                if (valorVenda != value)
                {
                    this.valorVenda = value;
                    OnPropertyChanged(Ref<ValorDeMoedaBO>.GetMemberName(x => x.ValorVenda));
                }
            }
        }

        public DateTime Data
        {
            get
            {
                return data;
            }

            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind does
                // not count as a change.
                if (data != value)
                {
                    this.data = value;
                    OnPropertyChanged(Ref<ValorDeMoedaBO>.GetMemberName(x => x.Data));
                }
            }
        }

        /// <summary>
        /// The four value fields go through the setters above, so each one that changes raises its
        /// own notification and unchanged ones stay silent. TimeStamp is copied from the DTO as
        /// well.
        /// </summary>
        public void Atualiza(ValorDeMoedaDTO valorDeMoedaDTO)
        {
            this.Data = valorDeMoedaDTO.Data;
            this.IdMoeda = valorDeMoedaDTO.IdMoeda;
            this.TimeStamp = valorDeMoedaDTO.TimeStamp;
            this.ValorCompra = valorDeMoedaDTO.ValorCompra;
            this.ValorVenda = valorDeMoedaDTO.ValorVenda;
        }

        private int idMoeda;
        private decimal valorCompra;
        private decimal valorVenda;
        private DateTime data;
    }
}
