/*
 * Holds a justification for a weighing difference: the weighing and user ids, a date, justified
 * input and output weights, and a text. Each setter compares the incoming value with the stored
 * one and returns early when they are equal; otherwise it stores the value and calls ln with the
 * matching jr member. As a result, ln runs only on real changes. Atualiza copies all six values
 * from a DTO through these setters, so only the fields that differ reach ln.
 */
using DataTransfer.DTO;

namespace Domain.Estoques
{
    public class JustificativaDeDiferencaDePesagemBO : BasicBO
    {
        private int idPesagem;

        private int idUsuario;

        private System.DateTime data;

        private decimal pesoJustificadoEntrada;

        private decimal pesoJustificadoSaida;

        private string texto;

        public int IdPesagem
        {
            get => this.idPesagem;
            set
            {
                // The local copy of this is used only to make the ln call and adds no other
                // behaviour.
                JustificativaDeDiferencaDePesagemBO justificativaDeDiferencaDePesagemBO = this;
                if (this.idPesagem == value)
                    return;
                this.idPesagem = value;
                justificativaDeDiferencaDePesagemBO.ln(jr.IdPesagem);
            }
        }

        public int IdUsuario
        {
            get => this.idUsuario;
            set
            {
                JustificativaDeDiferencaDePesagemBO justificativaDeDiferencaDePesagemBO = this;
                if (this.idUsuario == value)
                    return;
                this.idUsuario = value;
                justificativaDeDiferencaDePesagemBO.ln(jr.IdUsuario);
            }
        }

        public System.DateTime Data
        {
            get => this.data;
            set
            {
                JustificativaDeDiferencaDePesagemBO justificativaDeDiferencaDePesagemBO = this;
                // DateTime.Equals compares ticks only, so a value that differs just in Kind counts
                // as unchanged and does not reach ln.
                if (System.DateTime.Equals(this.data, value))
                    return;
                this.data = value;
                justificativaDeDiferencaDePesagemBO.ln(jr.Data);
            }
        }

        public decimal PesoJustificadoEntrada
        {
            get => this.pesoJustificadoEntrada;
            set
            {
                JustificativaDeDiferencaDePesagemBO justificativaDeDiferencaDePesagemBO = this;
                // Decimal equality ignores scale, so setting 1.00 over 1.0 is treated as no
                // change.
                if (decimal.Equals(this.pesoJustificadoEntrada, value))
                    return;
                this.pesoJustificadoEntrada = value;
                justificativaDeDiferencaDePesagemBO.ln(jr.PesoJustificadoEntrada);
            }
        }

        public decimal PesoJustificadoSaida
        {
            get => this.pesoJustificadoSaida;
            set
            {
                JustificativaDeDiferencaDePesagemBO justificativaDeDiferencaDePesagemBO = this;
                if (decimal.Equals(this.pesoJustificadoSaida, value))
                    return;
                this.pesoJustificadoSaida = value;
                justificativaDeDiferencaDePesagemBO.ln(jr.PesoJustificadoSaida);
            }
        }

        public string Texto
        {
            get => this.texto;
            set
            {
                JustificativaDeDiferencaDePesagemBO justificativaDeDiferencaDePesagemBO = this;
                // Ordinal comparison makes a case-only change count as a change. Two nulls are
                // equal, but null and an empty string are not.
                if (string.Equals(this.texto, value, System.StringComparison.Ordinal))
                    return;
                this.texto = value;
                justificativaDeDiferencaDePesagemBO.ln(jr.Texto);
            }
        }

        /// <summary>
        /// Fields are assigned in order, so a null Usuario throws after Data and IdPesagem have
        /// already been set.
        /// </summary>
        public void Atualiza(JustificativaDeDiferencaDePesagemDTO justificativaDTO)
        {
            this.Data = justificativaDTO.Data;
            this.IdPesagem = justificativaDTO.IdPesagem;
            this.IdUsuario = justificativaDTO.Usuario.Id;
            this.PesoJustificadoEntrada = justificativaDTO.PesoJustificadoEntrada;
            this.PesoJustificadoSaida = justificativaDTO.PesoJustificadoSaida;
            this.Texto = justificativaDTO.Texto;
        }
    }
}
