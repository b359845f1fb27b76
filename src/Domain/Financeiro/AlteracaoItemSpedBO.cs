/*
 * Holds a record about a stock item on BasicBO: the item id, a change date, the previous
 * description, a start date, an end date and an optional export date. Every setter follows one
 * pattern. It compares the new value with the stored one and returns early when they match.
 * Otherwise it stores the value and calls ln with the jr member of the same name, so ln runs only
 * when a value really differs.
 */
using System;

namespace Domain.Financeiro
{
    public class AlteracaoItemSpedBO : BasicBO
    {
        private int idItemDeEstoque;
        private DateTime dataAlteracao;
        private string descricaoAnterior;
        private DateTime dataInicial;
        private DateTime dataFinal;
        private DateTime? dataExportacao;

        public int IdItemDeEstoque
        {
            get
            {
                return this.idItemDeEstoque;
            }
            set
            {
                // Returning on an equal value keeps ln from being called when nothing differs; for
                // example, setting 5 over a stored 5 does nothing.
                if (this.idItemDeEstoque == value)
                {
                    return;
                }
                this.idItemDeEstoque = value;
                ln(jr.IdItemDeEstoque);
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
                // DateTime.Equals compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and ln is not called.
                if (DateTime.Equals(this.dataAlteracao, value))
                {
                    return;
                }
                this.dataAlteracao = value;
                ln(jr.DataAlteracao);
            }
        }

        public string DescricaoAnterior
        {
            get
            {
                return this.descricaoAnterior;
            }
            set
            {
                // Ordinal comparison is case-sensitive and ignores culture, so "abc" over "ABC"
                // stores the value and calls ln, while null over null returns early.
                if (string.Equals(this.descricaoAnterior, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.descricaoAnterior = value;
                ln(jr.DescricaoAnterior);
            }
        }

        public DateTime DataInicial
        {
            get
            {
                return this.dataInicial;
            }
            set
            {
                if (DateTime.Equals(this.dataInicial, value))
                {
                    return;
                }
                this.dataInicial = value;
                ln(jr.DataInicial);
            }
        }

        public DateTime DataFinal
        {
            get
            {
                return this.dataFinal;
            }
            set
            {
                if (DateTime.Equals(this.dataFinal, value))
                {
                    return;
                }
                this.dataFinal = value;
                ln(jr.DataFinal);
            }
        }

        public DateTime? DataExportacao
        {
            get
            {
                return this.dataExportacao;
            }
            set
            {
                // Lifted == on DateTime? treats two nulls as equal and null against any date as
                // different, so clearing a set date calls ln but clearing an already null one does
                // not.
                if (this.dataExportacao == value)
                {
                    return;
                }
                this.dataExportacao = value;
                ln(jr.DataExportacao);
            }
        }
    }
}
