/*
 * Describes a loan contract between a ceding party and a beneficiary, each with its own accounting
 * account id, plus an active flag, a date and optional payment settings. Every property follows
 * one pattern: the setter returns early when the new value equals the stored one, otherwise stores
 * it and calls notify with the property name, so listeners see only real changes. The class adds
 * no methods or rules of its own; nothing here checks that the two parties differ or that the ids
 * refer to existing records.
 */
using DataTransfer.DTO;
using Domain.entity;
using Domain.interfaces;
using System;


namespace Domain.Financeiro
{
    public class ContratoDeMutuoBO : BasicBO
    {
        bool ativo;
        public bool Ativo
        {
            get
            {
                return this.ativo;
            }
            set
            {
                if (this.ativo == value)
                    return;
                this.ativo = value;
                this.notify("Ativo");
            }
        }
        DateTime data;
        public DateTime Data
        {
            get
            {
                return this.data;
            }
            set
            {
                // The full DateTime ticks are compared, so a change of time of day alone still
                // counts as a change and notifies.
                if (DateTime.Equals(this.data, value))
                    return;
                this.data = value;
                this.notify("Data");
            }
        }
        /// <summary>
        /// IdCedente and IdFavorecido are plain ints, so an unset party reads as 0 rather than
        /// null, unlike IdContaCorrentePagamentos.
        /// </summary>
        int idCedente;
        public int IdCedente
        {
            get
            {
                return this.idCedente;
            }
            set
            {
                if (this.idCedente == value)
                    return;
                this.idCedente = value;
                this.notify("IdCedente");
            }
        }
        int idFavorecido;
        public int IdFavorecido
        {
            get
            {
                return this.idFavorecido;
            }
            set
            {
                if (this.idFavorecido == value)
                    return;
                this.idFavorecido = value;
                this.notify("IdFavorecido");
            }
        }
        int idContaContabilCedente;
        public int IdContaContabilCedente
        {
            get
            {
                return this.idContaContabilCedente;
            }
            set
            {
                if (this.idContaContabilCedente == value)
                    return;
                this.idContaContabilCedente = value;
                this.notify("IdContaContabilCedente");
            }
        }
        int idContaContabilFavorecido;
        public int IdContaContabilFavorecido
        {
            get
            {
                return this.idContaContabilFavorecido;
            }
            set
            {
                if (this.idContaContabilFavorecido == value)
                    return;
                this.idContaContabilFavorecido = value;
                this.notify("IdContaContabilFavorecido");
            }
        }
        /// <summary>
        /// PermitePagamentos and IdContaCorrentePagamentos are set independently: turning payments
        /// off does not clear the account id, and an account can be set while payments are off.
        /// </summary>
        bool permitePagamentos;
        public bool PermitePagamentos
        {
            get
            {
                return this.permitePagamentos;
            }
            set
            {
                if (this.permitePagamentos == value)
                    return;
                this.permitePagamentos = value;
                this.notify("PermitePagamentos");
            }
        }
        int? idContaCorrentePagamentos;
        public int? IdContaCorrentePagamentos
        {
            get
            {
                return this.idContaCorrentePagamentos;
            }
            set
            {
                // Nullable<int>.Equals treats two nulls as equal, so setting null when already
                // null stays silent, while going from null to 0 counts as a change and notifies.
                if (Nullable<int>.Equals(this.idContaCorrentePagamentos, value))
                    return;
                this.idContaCorrentePagamentos = value;
                this.notify("IdContaCorrentePagamentos");
            }
        }
    }
}
