/*
 * Holds a balance record on BasicBO: a current account id, a user id, an optional date and a
 * decimal balance. Each setter stores only a changed value and then calls ln with its jr member.
 * Atualiza copies the date, account and balance from a ConciliacaoDeSaldoDTO through those same
 * setters, so only the values that differ reach ln.
 */
using DataTransfer.DTO;
using System;

namespace Domain.Financeiro
{
    public class ConciliacaoDeSaldoBO : BasicBO
    {
        private int idContaCorrente;
        private int idUsuario;
        private DateTime? data;
        private decimal saldo;

        public int IdContaCorrente
        {
            get
            {
                return this.idContaCorrente;
            }
            set
            {
                if (this.idContaCorrente == value)
                {
                    return;
                }
                this.idContaCorrente = value;
                ln(jr.IdContaCorrente);
            }
        }

        public int IdUsuario
        {
            get
            {
                return this.idUsuario;
            }
            set
            {
                if (this.idUsuario == value)
                {
                    return;
                }
                this.idUsuario = value;
                ln(jr.IdUsuario);
            }
        }

        public DateTime? Data
        {
            get
            {
                return this.data;
            }
            set
            {
                // Lifted == makes null equal to null, and null different from any date.
                if (this.data == value)
                {
                    return;
                }
                this.data = value;
                ln(jr.Data);
            }
        }

        public decimal Saldo
        {
            get
            {
                return this.saldo;
            }
            set
            {
                // decimal.Equals compares numeric value, so 10.0m over 10.00m counts as equal and
                // the stored scale is kept.
                if (decimal.Equals(this.saldo, value))
                {
                    return;
                }
                this.saldo = value;
                ln(jr.Saldo);
            }
        }

        /// <summary>
        /// IdUsuario is not copied, so it keeps whatever was set before. The DTO is read directly,
        /// so a null argument throws NullReferenceException on the first line.
        /// </summary>
        public void Atualiza(ConciliacaoDeSaldoDTO conciliacaoDTO)
        {
            // The DTO date is wrapped into DateTime?, so after this call Data always has a value.
            Data = new DateTime?(conciliacaoDTO.Data);
            IdContaCorrente = conciliacaoDTO.IdContaCorrente;
            Saldo = conciliacaoDTO.Saldo;
        }
    }
}
