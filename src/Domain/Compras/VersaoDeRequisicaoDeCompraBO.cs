/*
 * Business object for one numbered version of a purchase requisition. It holds the requisition id,
 * a version number and a reference to the requisition object, and each setter notifies only on a
 * real change.
 */
namespace Domain.Compras
{
    using DataTransfer.DTO;
    using Infra;
    using System;
    using System.Xml.Serialization;

    public class VersaoDeRequisicaoDeCompraBO : BasicBO
    {
        private int idRequisicao;
        public int IdRequisicao
        {
            get
            {
                return this.idRequisicao;
            }

            set
            {
                if (this.idRequisicao == value)
                {
                    return;
                }

                this.idRequisicao = value;
                this.OnPropertyChanged(Properties.IdRequisicao);
            }
        }

        private int numeroDaVersao;
        public int NumeroDaVersao
        {
            get
            {
                return this.numeroDaVersao;
            }

            set
            {
                if (this.numeroDaVersao == value)
                {
                    return;
                }

                this.numeroDaVersao = value;
                this.OnPropertyChanged(Properties.NumeroDaVersao);
            }
        }

        /// <summary>
        /// Independent of IdRequisicao: assigning one does not update the other, so callers must
        /// keep the two consistent.
        /// </summary>
        private RequisicaoDeCompraBO requisicao = null;
        public RequisicaoDeCompraBO Requisicao
        {
            get
            {
                return this.requisicao;
            }

            set
            {
                // object.Equals accepts null on either side and defers to the Equals of
                // RequisicaoDeCompraBO, so an equal object assigned here raises no notification.
                if (object.Equals(this.requisicao, value))
                {
                    return;
                }

                this.requisicao = value;
                this.OnPropertyChanged(Properties.Requisicao);
            }
        }
    }
}
