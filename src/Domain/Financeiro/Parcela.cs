/*
 * Describes one row of a financing contract's schedule: due date, interest, amortization,
 * installment, balance and amount paid, each with a change notification on assignment. The row
 * stores values as given and computes none of them. It follows the owning contract's Id and
 * repository through ContratoChanged, which AdicionaParcela subscribes. Clona copies a row without
 * attaching it to any contract.
 */
namespace Domain.Financeiro
{
    using System;
    using System.ComponentModel;

    public partial class ContratoDeFinanciamentoBO : BasicBO
    {
        public class Parcela : BasicBO
        {
            private Int32 idContrato;
            private Int32 sequencia;
            private DateTime dataDeVencimento;
            private Int32 diasTranscorridos;
            private decimal percentagemDeJuros;
            private decimal valorDosJuros;
            private decimal valorDosJurosAPagar;
            private decimal valorDaAmortizacao;
            private decimal valorDaPrestacao;
            private decimal valorDoSaldoDevedor;
            /// <summary>
            /// A non-zero value removes this row's interest from the contract's outstanding
            /// interest total. Atualiza carries it over by position when the schedule is rebuilt.
            /// </summary>
            private decimal valorPago;

            #region Propriedades

            public Int32 IdContrato
            {
                get => this.idContrato;
                set
                {
                    if (this.idContrato == value) return;
                    this.idContrato = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdContrato);
                }
            }

            public Int32 Sequencia
            {
                get => this.sequencia;
                set
                {
                    if (this.sequencia == value) return;
                    this.sequencia = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.Sequencia);
                }
            }

            public DateTime DataDeVencimento
            {
                get => this.dataDeVencimento;
                set
                {
                    if (this.dataDeVencimento == value) return;
                    this.dataDeVencimento = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.DataDeVencimento);
                }
            }

            public Int32 DiasTranscorridos
            {
                get => this.diasTranscorridos;
                set
                {
                    if (this.diasTranscorridos == value) return;
                    this.diasTranscorridos = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.DiasTranscorridos);
                }
            }

            public decimal PercentagemDeJuros
            {
                get => this.percentagemDeJuros;
                set
                {
                    if (this.percentagemDeJuros == value) return;
                    this.percentagemDeJuros = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.PercentagemDeJuros);
                }
            }

            public decimal ValorDosJuros
            {
                get => this.valorDosJuros;
                set
                {
                    if (this.valorDosJuros == value) return;
                    this.valorDosJuros = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorDosJuros);
                }
            }

            public decimal ValorDosJurosAPagar
            {
                get => this.valorDosJurosAPagar;
                set
                {
                    if (this.valorDosJurosAPagar == value) return;
                    this.valorDosJurosAPagar = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorDosJurosAPagar);
                }
            }

            public decimal ValorDaAmortizacao
            {
                get => this.valorDaAmortizacao;
                set
                {
                    if (this.valorDaAmortizacao == value) return;
                    this.valorDaAmortizacao = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorDaAmortizacao);
                }
            }

            public decimal ValorDaPrestacao
            {
                get => this.valorDaPrestacao;
                set
                {
                    if (this.valorDaPrestacao == value) return;
                    this.valorDaPrestacao = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorDaPrestacao);
                }
            }

            public decimal ValorDoSaldoDevedor
            {
                get => this.valorDoSaldoDevedor;
                set
                {
                    if (this.valorDoSaldoDevedor == value) return;
                    this.valorDoSaldoDevedor = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorDoSaldoDevedor);
                }
            }

            /// <summary>
            /// The contract's outstanding-interest sum tests this value for exact zero, so any
            /// partial payment excludes the row's interest.
            /// </summary>
            public decimal ValorPago
            {
                get => this.valorPago;
                set
                {
                    if (this.valorPago == value) return;
                    this.valorPago = value;
                    this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorPago);
                }
            }

            #endregion

            /// <summary>
            /// Reacts only to events named Id and Repositorio and ignores all others. The sender
            /// must be a ContratoDeFinanciamentoBO, since a null cast result would be dereferenced.
            /// </summary>
            public void ContratoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        // Routed through the setter, so the row raises its own IdContrato
                        // notification.
                        this.IdContrato = (sender as ContratoDeFinanciamentoBO).Id;
                        break;
                    case "Repositorio":
                        // Written to the field rather than the property, so no Repositorio
                        // notification is raised from the row.
                        this.repositorio = (sender as ContratoDeFinanciamentoBO).Repositorio;
                        break;
                }
            }

            /// <summary>
            /// Copies every value, including Id, IdContrato and TimeStamp. The copy is not
            /// subscribed to any contract's PropertyChanged until passed to AdicionaParcela.
            /// </summary>
            public Parcela Clona()
            {
                return new Parcela
                {
                    DataDeVencimento = this.DataDeVencimento,
                    DiasTranscorridos = this.DiasTranscorridos,
                    Id = this.Id,
                    IdContrato = this.IdContrato,
                    PercentagemDeJuros = this.PercentagemDeJuros,
                    Repositorio = this.Repositorio,
                    Sequencia = this.Sequencia,
                    TimeStamp = this.TimeStamp,
                    ValorDaAmortizacao = this.ValorDaAmortizacao,
                    ValorDaPrestacao = this.ValorDaPrestacao,
                    ValorDoSaldoDevedor = this.ValorDoSaldoDevedor,
                    ValorDosJuros = this.ValorDosJuros,
                    ValorDosJurosAPagar = this.ValorDosJurosAPagar,
                    ValorPago = this.ValorPago
                };
            }
        }
    }
}
