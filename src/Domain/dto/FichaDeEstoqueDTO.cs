/*
 * Holds one stock ledger card: the period, storage location, item and lot it covers, plus an
 * ordered list of rows with entry, exit and running balance amounts in both quantity and value.
 * CalculaSaldos walks that list in order and has CalculaSaldo rebuild each row's quantity balance,
 * value balance and average cost from the row before it. The list order is therefore the ledger
 * order, and the first row serves as the fixed starting balance. The nested date properties pass
 * each assigned value through ToUtc before storing it.
 */
namespace Domain.dto {
    using Domain.entity;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System;
    using System.Linq;
    using Infra.TypeExtension;
    using System.Runtime.Serialization;
    using DataTransfer.DTO;

    public class FichaDeEstoqueDTO : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        public PeriodoDTO Periodo { get; set; }
        public LocalDeArmazenagemDTO LocalDeArmazenagem { get; set; }
        public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
        public LoteDTO Lote { get; set; }
        public List<DetalheDTO> Detalhes { get; set; }

        /// <summary>
        /// True when any row's Origem is exactly "ProducaoDeRacao" (case-sensitive); unlike
        /// DataInicial, this needs Detalhes to be non-null.
        /// </summary>
        public bool ContemBateladasDeRacao {
            get { return Detalhes.Any(d => d.Origem == "ProducaoDeRacao"); }
        }

        public DateTime? DataInicial {
            get {
                if (Detalhes == null || !Detalhes.Any()) {
                    return null;
                }
                // Rows with IdMovimento of zero or less are skipped, so the date comes from the
                // first row tied to a movement; if there is no such row, the result is null even
                // though the list has rows.
                var primeiroDetalheQueNaoEhSaldoInicial = Detalhes.FirstOrDefault(d => d.IdMovimento > 0);
                return primeiroDetalheQueNaoEhSaldoInicial?.DataReferencia;
            }
        }

        /// <summary>
        /// Starts at index 1 because each row needs its predecessor, so row 0 keeps its existing
        /// balances and seeds the chain; an empty or one-row list changes nothing. Each call reads
        /// the balance that the previous iteration just wrote.
        /// </summary>
        public void CalculaSaldos() {
            for (int i = 1; i < Detalhes.Count; i++) {
                var detalheAnterior = Detalhes[i - 1];
                var detalhe = Detalhes[i];
                CalculaSaldo(detalhe, detalheAnterior);
            }
        }

        /// <summary>
        /// Overwrites the row's balances rather than adding to them, so running it again gives the
        /// same result. Example: the previous balance is 10 units worth 50 and the row enters 5
        /// units worth 30, so the new balance is 15 units worth 80 and the average cost is 80/15 =
        /// 5.3333.
        /// </summary>
        public void CalculaSaldo(DetalheDTO detalhe, DetalheDTO detalheAnterior) {
            const long maiorValorPossivel = 999999999999;
            const long menorValorPossivel = -999999999999;
            // A null balance on the previous row counts as zero. This also makes both balances
            // non-null, so the later additions and subtractions never leave them null.
            detalhe.QuantidadeSaldo = detalheAnterior.QuantidadeSaldo ?? 0;
            detalhe.ValorSaldo = detalheAnterior.ValorSaldo ?? 0;
            if (detalhe.QuantidadeEntrada != null) {
                detalhe.QuantidadeSaldo += detalhe.QuantidadeEntrada;
            }
            if (detalhe.QuantidadeSaida != null) {
                detalhe.QuantidadeSaldo = detalhe.QuantidadeSaldo - detalhe.QuantidadeSaida;
            }
            if (detalhe.ValorEntrada != null) {
                detalhe.ValorSaldo += detalhe.ValorEntrada;
            }
            if (detalhe.ValorSaida != null) {
                detalhe.ValorSaldo -= detalhe.ValorSaida;
            }
            // A zero quantity would divide by zero, so the cost is set to zero. A negative
            // quantity still divides, and the cost's sign then follows value over quantity.
            if (detalhe.QuantidadeSaldo == 0m) {
                detalhe.CustoMedio = 0m;
            }
            else {
                detalhe.CustoMedio = detalhe.ValorSaldo / detalhe.QuantidadeSaldo;
                detalhe.CustoMedio = Math.Round(detalhe.CustoMedio.Value, 4);
            }
            // An average cost outside ±999,999,999,999, such as when a tiny remaining quantity
            // divides a large value, is reset to zero rather than kept.
            if (detalhe.CustoMedio > (decimal)maiorValorPossivel || detalhe.CustoMedio < (decimal)menorValorPossivel) {
                detalhe.CustoMedio = 0m;
            }
        }

        public class DetalheDTO : INotifyPropertyChanged {
            public event PropertyChangedEventHandler PropertyChanged;
            DateTime? dataReferencia;
            public int IdMovimento { get; set; }
            public string Origem { get; set; }
            public int IdOrigem { get; set; }
            public DateTime? DataReferencia {
                get { return dataReferencia; }
                // Each assigned date goes through ToUtc before it is stored, so reads return the
                // converted value.
                set { dataReferencia = value.ToUtc(); }
            }
            public string Historico { get; set; }
            public string NumeroDocumento { get; set; }
            public string NomeDoUsuario { get; set; }
            public decimal? QuantidadeEntrada { get; set; }
            public decimal? QuantidadeSaida { get; set; }
            public decimal? QuantidadeSaldo { get; set; }
            public decimal? ValorEntrada { get; set; }
            public decimal? ValorSaida { get; set; }
            public decimal? ValorSaldo { get; set; }
            public decimal? CustoMedio { get; set; }
            public bool IsSaldoFinal { get; set; }
            public bool IsSaldoInicial { get; set; }
            /// <summary>
            /// False when no movement is linked; otherwise both the origin "RequisicaoDeMateriais"
            /// and the nature "ENTRADA" must match exactly.
            /// </summary>
            public bool IsDevolucao {
                get {
                    return Movimento != null && (Movimento.Origem == "RequisicaoDeMateriais" &&
                        Movimento.Natureza == "ENTRADA");
                }
            }
            public decimal? ValorOriginalSaida { get; set; }
            /// <summary>
            /// These three members are marked to be left out of data-contract serialization, so a
            /// serialized copy of the row does not carry them.
            /// </summary>
            [IgnoreDataMember]
            public MovimentoDeEstoque Movimento { get; set; }
            [IgnoreDataMember]
            public AbastecimentoDeCombustivelDTO Abastecimento { get; set; }
            [IgnoreDataMember]
            public int? FinalidadeDaNotaFiscalDeSaida { get; set; }
        }
        public class PeriodoDTO : INotifyPropertyChanged {
            public event PropertyChangedEventHandler PropertyChanged;
            private DateTime? dataInicial;
            public DateTime? DataInicial {
                get {
                    return dataInicial;
                }
                set {
                    dataInicial = value.ToUtc();
                }
            }
            private DateTime? dataFinal;
            public DateTime? DataFinal {
                get {
                    return dataFinal;
                }
                set {
                    dataFinal = value.ToUtc();
                }
            }
        }
        public class LocalDeArmazenagemDTO : INotifyPropertyChanged {
            public event PropertyChangedEventHandler PropertyChanged;
            public int Id { get; set; }
            public string Nome { get; set; }
        }
        public class ItemDeEstoqueDTO : INotifyPropertyChanged {
            public event PropertyChangedEventHandler PropertyChanged;
            public int Id { get; set; }
            public string Nome { get; set; }
            public string AbreviaturaDaUnidade { get; set; }
        }
        public class LoteDTO : INotifyPropertyChanged {
            public event PropertyChangedEventHandler PropertyChanged;
            public int Id { get; set; }
            public string Numero { get; set; }
            private DateTime? dataDeValidade;
            public DateTime? DataDeValidade {
                get {
                    return dataDeValidade;
                }
                set {
                    dataDeValidade = value.ToUtc();
                }
            }
        }
    }
}
