/*
 * Holds a billing notice for a fleet service order: the order id, when it was raised and by which
 * user, and an optional processing time. Every setter returns early on an equal value and
 * otherwise stores it and passes the property name to ln, so ln is called only on a real change.
 */
using System;

namespace Domain.Frotas
{
    public class AvisoDeFaturamentoDeOrdemDeServicoFrotasBO : BasicBO
    {
        private int id;

        public override int Id
        {
            get
            {
                return this.id;
            }
            set
            {
                // An equal value leaves the field untouched and calls no ln.
                if (this.id == value)
                {
                    return;
                }
                this.id = value;
                this.ln(jr.Id);
            }
        }

        private byte[] timeStamp;

        public override byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }
            set
            {
                // object.Equals on byte arrays compares references, so a new array holding the
                // same bytes is still stored and passes through ln.
                if (object.Equals(this.timeStamp, value))
                {
                    return;
                }
                this.timeStamp = value;
                this.ln(jr.TimeStamp);
            }
        }

        private int idOrdemDeServico;

        public int IdOrdemDeServico
        {
            get
            {
                return this.idOrdemDeServico;
            }
            set
            {
                if (this.idOrdemDeServico == value)
                {
                    return;
                }
                this.idOrdemDeServico = value;
                this.ln(jr.IdOrdemDeServico);
            }
        }

        private DateTime dataEHora;

        public DateTime DataEHora
        {
            get
            {
                return this.dataEHora;
            }
            set
            {
                // DateTime.Equals compares ticks only, so two times that differ only in Kind count
                // as equal and are not stored again.
                if (DateTime.Equals(this.dataEHora, value))
                {
                    return;
                }
                this.dataEHora = value;
                this.ln(jr.DataEHora);
            }
        }

        private int idUsuario;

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
                this.ln(jr.IdUsuario);
            }
        }

        /// <summary>
        /// The processing time stays null until it is assigned.
        /// </summary>
        private DateTime? dataEHoraDoProcessamento;

        public DateTime? DataEHoraDoProcessamento
        {
            get
            {
                return this.dataEHoraDoProcessamento;
            }
            set
            {
                // Null to null is no change, while null to a value, or a value back to null, calls
                // ln.
                if (Nullable.Equals(this.dataEHoraDoProcessamento, value))
                {
                    return;
                }
                this.dataEHoraDoProcessamento = value;
                this.ln(jr.DataEHoraDoProcessamento);
            }
        }
    }
}
