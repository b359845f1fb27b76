/*
 * Holds, on BasicBO, a client or supplier id, a change date, and two text values: a field number
 * and the previous content. Each setter returns early when the value is unchanged. Otherwise it
 * stores the value and calls ln with the jr member of the same name.
 */
using System;

namespace Domain.Financeiro
{
    public class AlteracaoParticipanteSpedBO : BasicBO
    {
        private int idClienteFornecedor;
        private DateTime dataAlteracao;
        private string numeroDoCampo;
        private string conteudoAnterior;

        public int IdClienteFornecedor
        {
            get
            {
                return this.idClienteFornecedor;
            }
            set
            {
                if (this.idClienteFornecedor == value)
                {
                    return;
                }
                this.idClienteFornecedor = value;
                ln(jr.IdClienteFornecedor);
            }
        }

        public DateTime DataAlteracao
        {
            get
            {
                return this.dataAlteracao;
            }
            set
            {
                // Equality here is by ticks alone, so resetting the same instant with a different
                // Kind leaves the stored value and skips ln.
                if (DateTime.Equals(this.dataAlteracao, value))
                {
                    return;
                }
                this.dataAlteracao = value;
                ln(jr.DataAlteracao);
            }
        }

        public string NumeroDoCampo
        {
            get
            {
                return this.numeroDoCampo;
            }
            set
            {
                // NumeroDoCampo is kept as text, so the ordinal comparison treats "05" and "5" as
                // different and calls ln for the change.
                if (string.Equals(this.numeroDoCampo, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.numeroDoCampo = value;
                ln(jr.NumeroDoCampo);
            }
        }

        public string ConteudoAnterior
        {
            get
            {
                return this.conteudoAnterior;
            }
            set
            {
                // A null and an empty string are not equal under string.Equals, so switching
                // between them stores the new value and calls ln.
                if (string.Equals(this.conteudoAnterior, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.conteudoAnterior = value;
                ln(jr.ConteudoAnterior);
            }
        }
    }
}
