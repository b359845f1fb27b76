/*
 * Business object for a service measurement against a purchase order item. It holds the date, unit
 * price, measured quantity and total, plus an approval code. Four boolean views of that code are
 * derived from it and are notified whenever it changes. Its audit log is read live from the
 * repositorio each time it is requested, and the inclusion entry is picked out of that log.
 * Atualiza loads the editable fields from a DTO through the setters, so only real changes notify.
 */
namespace Domain.Compras
{
    using System.Collections.Generic;
    using System.Linq;

    using DataTransfer.DTO;

    using Constants.VO;

    using Infra;
    using Constants;
    using Domain.Administracao;

    public class MedicaoDeServicoBO : BasicBO
    {
        private int idItemDeOrdemDeCompra;
        public int IdItemDeOrdemDeCompra
        {
            get
            {
                return this.idItemDeOrdemDeCompra;
            }

            set
            {
                if (this.idItemDeOrdemDeCompra == value)
                {
                    return;
                }

                this.idItemDeOrdemDeCompra = value;
                this.OnPropertyChanged(Properties.IdItemDeOrdemDeCompra);
            }
        }

        private System.DateTime dataDeRealizacao;
        public System.DateTime DataDeRealizacao
        {
            get
            {
                return this.dataDeRealizacao;
            }

            set
            {
                if (System.DateTime.Equals(this.dataDeRealizacao, value))
                {
                    return;
                }

                this.dataDeRealizacao = value;
                this.OnPropertyChanged(Properties.DataDeRealizacao);
            }
        }

        private decimal precoUnitario;
        public decimal PrecoUnitario
        {
            get
            {
                return this.precoUnitario;
            }

            set
            {
                if (decimal.Equals(this.precoUnitario, value))
                {
                    return;
                }

                this.precoUnitario = value;
                this.OnPropertyChanged(Properties.PrecoUnitario);
            }
        }

        private decimal quantidadeMedida;
        public decimal QuantidadeMedida
        {
            get
            {
                return this.quantidadeMedida;
            }

            set
            {
                if (decimal.Equals(this.quantidadeMedida, value))
                {
                    return;
                }

                this.quantidadeMedida = value;
                this.OnPropertyChanged(Properties.QuantidadeMedida);
            }
        }

        /// <summary>
        /// Stored as given; it is not recomputed from PrecoUnitario and QuantidadeMedida here.
        /// </summary>
        private decimal valorTotal;
        public decimal ValorTotal
        {
            get
            {
                return this.valorTotal;
            }

            set
            {
                if (decimal.Equals(this.valorTotal, value))
                {
                    return;
                }

                this.valorTotal = value;
                this.OnPropertyChanged(Properties.ValorTotal);
            }
        }

        /// <summary>
        /// A numeric approval code that is compared against the SituacaoDeAprovacaoVO codes by the
        /// four Is properties below.
        /// </summary>
        private int aprovacao;
        public int Aprovacao
        {
            get
            {
                return this.aprovacao;
            }

            set
            {
                if (this.aprovacao == value)
                {
                    return;
                }

                this.aprovacao = value;
                // The four flags have no fields of their own and are derived from this code, so
                // they are notified along with it.
                this.OnPropertyChanged(Properties.IsPendente);
                this.OnPropertyChanged(Properties.IsAprovada);
                this.OnPropertyChanged(Properties.IsIndeferida);
                this.OnPropertyChanged(Properties.IsCancelada);
                this.OnPropertyChanged(Properties.Aprovacao);
            }
        }

        /// <summary>
        /// True only when the code matches the pending code. A code that matches none of the four
        /// situations makes all four flags false.
        /// </summary>
        public bool IsPendente
        {
            get
            {
                return this.Aprovacao == SituacaoDeAprovacaoVO.Pendente.Codigo;
            }
        }

        public bool IsAprovada
        {
            get
            {
                return this.Aprovacao == SituacaoDeAprovacaoVO.Aprovada.Codigo;
            }
        }

        public bool IsIndeferida
        {
            get
            {
                return this.Aprovacao == SituacaoDeAprovacaoVO.Indeferida.Codigo;
            }
        }

        public bool IsCancelada
        {
            get
            {
                return this.Aprovacao == SituacaoDeAprovacaoVO.Cancelada.Codigo;
            }
        }

        /// <summary>
        /// Queried from the repository on every read with a fixed label and this Id, with no
        /// caching. Repeated reads therefore repeat the query and reflect the current data.
        /// </summary>
        public List<TransacaoRealizadaBO> Logs
        {
            get
            {
                return this.repositorio.TransacoesRealizadas.ListaTransacoes("MEDIÇÕES DE SERVIÇOS", this.Id);
            }
        }

        /// <summary>
        /// Reads Logs, so it runs the query again, and returns the first entry whose Transacao is
        /// exactly "INCLUSÃO", or null if there is none.
        /// </summary>
        public TransacaoRealizadaBO LogDaInclusao
        {
            get
            {
                return this.Logs.FirstOrDefault(l => l.Transacao == "INCLUSÃO");
            }
        }
        
        /// <summary>
        /// Copies only the six editable fields; Id and TimeStamp are left untouched. A null DTO
        /// throws NullReferenceException.
        /// </summary>
        public void Atualiza(MedicaoDeServicoDTO medicaoDTO)
        {
            this.Aprovacao = medicaoDTO.Aprovacao;
            this.DataDeRealizacao = medicaoDTO.DataDeRealizacao;
            this.IdItemDeOrdemDeCompra = medicaoDTO.IdItemDeOrdemDeCompra;
            this.PrecoUnitario = medicaoDTO.PrecoUnitario;
            this.QuantidadeMedida = medicaoDTO.QuantidadeMedida;
            this.ValorTotal = medicaoDTO.ValorTotal;
        }
    }
}
