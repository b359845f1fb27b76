/*
 * Holds a receipt's issue date, amount, source, source id, text and optional supplier id. Each
 * setter returns early when the new value equals the stored one and calls OnPropertyChanged only
 * on a real change, so assigning the same value twice notifies once. Change notification and the
 * Id and TimeStamp storage come from BasicBO.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using System;

namespace Domain.Financeiro
{
    public class ReciboBO : BasicBO
    {
        private DateTime dataDeEmissao;
        private decimal    valor;
        private string     origem;
        private Int32      idOrigem;
        private string     texto;
        private Int32?     idFornecedor;

        /// <summary>
        /// Overrides Id only to return the base value unchanged, and no setter is declared here.
        /// </summary>
        public override Int32 Id
        {
            get
            {
                return base.Id;
            }
        }
        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                if (this.dataDeEmissao == value)
                    return;
                dataDeEmissao = value;
                OnPropertyChanged(PropriedadeRecibo.DataDeEmissao);
            }
        }
        public Decimal Valor
        {
            get { return valor; }
            set
            {
                if (this.valor == value)
                    return;
                valor = value;
                OnPropertyChanged(PropriedadeRecibo.Valor);
            }
        }
        /// <summary>
        /// String == compares by value and is case-sensitive, so "a" to "A" notifies, while
        /// assigning an equal string held in another instance does not.
        /// </summary>
        public String Origem
        {
            get { return origem; }
            set
            {
                if (this.origem == value)
                    return;
                origem = value;
                OnPropertyChanged(PropriedadeRecibo.Origem);
            }
        }
        public Int32 IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (this.idOrigem == value)
                    return;
                idOrigem = value;
                OnPropertyChanged(PropriedadeRecibo.IdOrigem);
            }
        }
        public String Texto
        {
            get { return texto; }
            set
            {
                if (this.texto == value)
                    return;
                texto = value;
                OnPropertyChanged(PropriedadeRecibo.Texto);
            }
        }
        /// <summary>
        /// == on Int32? is lifted: null equals null, so assigning null again sends nothing, while
        /// null to 5 or 5 to null counts as a change.
        /// </summary>
        public Int32? IdFornecedor
        {
            get { return this.idFornecedor; }
            set
            {
                if (this.idFornecedor == value)
                    return;
                idFornecedor = value;
                OnPropertyChanged(PropriedadeRecibo.IdFornecedor);
            }
        }

        public ReciboBO()
        {
        }
    }
}
