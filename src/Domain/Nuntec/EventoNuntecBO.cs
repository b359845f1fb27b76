/*
 * Holds one recorded event with a timestamp, an origin, a data text and an exception text. Each
 * setter keeps the old value and skips ln when the new value is equal. Otherwise it stores the
 * value and calls ln with the matching jr member.
 */
namespace Domain.Nuntec
{
    using System;

    public class EventoNuntecBO : BasicBO
    {
        private DateTime dataEHora;
        private string origem;
        private string dados;
        private string excecoes;
        public DateTime DataEHora
        {
            get => dataEHora;
            set
            {
                EventoNuntecBO bo = this;
                if (dataEHora == value) { return; }
                dataEHora = value;
                bo.ln(jr.DataEHora);
            }
        }
        public string Origem
        {
            get => origem;
            set
            {
                EventoNuntecBO bo = this;
                // Ordinal comparison counts any difference in case or characters as a change. Two
                // nulls are equal, so assigning null to a null field does nothing.
                if (string.Equals(origem, value, StringComparison.Ordinal)) { return; }
                origem = value;
                bo.ln(jr.Origem);
            }
        }
        public string Dados
        {
            get => dados;
            set
            {
                EventoNuntecBO bo = this;
                if (string.Equals(dados, value, StringComparison.Ordinal)) { return; }
                dados = value;
                bo.ln(jr.Dados);
            }
        }
        public string Excecoes
        {
            get => excecoes;
            set
            {
                EventoNuntecBO bo = this;
                if (string.Equals(excecoes, value, StringComparison.Ordinal)) { return; }
                excecoes = value;
                bo.ln(jr.Excecoes);
            }
        }
    }
}
