/*
 * Holds the details of a cheque still to be written (account, date, payee id and name, amount) as
 * change-notifying properties on top of BasicBO. Each setter compares the incoming value with the
 * stored one and calls notify with the property name only when they differ, so listeners hear only
 * real changes. Atualiza refreshes the whole object from a ChequeAEmitirDTO through those same
 * setters.
 */
using DataTransfer.DTO;
using Domain.entity;
using System;

namespace Domain.Financeiro
{
    public class ChequeAEmitirBO:BasicBO
    {
        int idContaCorrente;
        public int IdContaCorrente
        {
            get
            {
                return idContaCorrente;
            }

            set
            {
                if (this.idContaCorrente == value) return;
                this.idContaCorrente = value;
                notify("IdContaCorrente");
            }
        }

        DateTime data;
        public DateTime Data
        {
            get
            {
                return data;
            }

            set
            {
                // DateTime.Equals compares ticks only, so two values for the same instant that
                // differ only in Kind count as equal and raise no notification.
                if (DateTime.Equals(this.data, value)) return;
                this.data = value;
                notify("Data");
            }
        }

        int? idClienteFornecedor;
        public int? IdClienteFornecedor
        {
            get
            {
                return idClienteFornecedor;
            }

            set
            {
                if (Nullable<int>.Equals(this.idClienteFornecedor, value)) return;
                this.idClienteFornecedor = value;
                notify("IdClienteFornecedor");
            }
        }

        string nomeDoFavorecido;
        public string NomeDoFavorecido
        {
            get
            {
                return nomeDoFavorecido;
            }

            set
            {
                // Ordinal comparison is case-sensitive: changing "abc" to "ABC" stores the new
                // value and notifies, while two nulls count as equal.
                if (string.Equals(this.nomeDoFavorecido, value, StringComparison.Ordinal)) return;
                this.nomeDoFavorecido = value;
                notify("NomeDoFavorecido");
            }
        }

        decimal valor;
        public decimal Valor
        {
            get
            {
                return valor;
            }

            set
            {
                if (decimal.Equals(this.valor, value)) return;
                this.valor = value;
                notify("Valor");
            }
        }
        /// <summary>
        /// Assigns through the properties rather than the fields, so each value that actually
        /// differs fires its own notification and unchanged ones stay silent. TimeStamp is copied
        /// last, after the data fields.
        /// </summary>
        public void Atualiza(ChequeAEmitirDTO chequeAEmitirDTO)
        {
            this.Data = chequeAEmitirDTO.Data;
            this.IdClienteFornecedor = chequeAEmitirDTO.IdClienteFornecedor;
            this.IdContaCorrente = chequeAEmitirDTO.IdContaCorrente;
            this.NomeDoFavorecido = chequeAEmitirDTO.NomeDoFavorecido;
            this.Valor = chequeAEmitirDTO.Valor;
            this.TimeStamp = chequeAEmitirDTO.TimeStamp;
        }
    }
}
