/*
 * Builds the ledger entries and stock movements that move a culture's costs for one agricultural
 * year and company into its culture-in-formation account, and later settle that account against
 * CMV and stock. The company, year and culture ids drive everything. The year and culture objects
 * are loaded lazily through `repositorio` and cached until their id changes, so `Repositorio` must
 * be set before any build method runs. Each method returns an unsaved `LancamentoContabilBO` made
 * of `Partida` lines, or a `MovimentoDeEstoqueBO`, and subscribes it to this object's
 * `PropertyChanged` through its `OrigemChanged` handler.
 */
using Domain;
using Domain.ControleAgricola;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.ContabilidadeGerencial
{
    public class AtivacaoDeCustosBO : BasicBO
    {
        private int idAnoAgricola;
        private int idCultura;
        /// <summary>
        /// Lazy caches behind `AnoAgricola` and `Cultura`; the id setters clear them so the next
        /// read loads the object for the new id.
        /// </summary>
        private AnoAgricolaBO anoAgricola;
        private CulturaBO cultura;
        private int idEmpresa;

        public int IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                // Assigning the same value raises no notification.
                if (idEmpresa == value)
                    return;

                idEmpresa = value;
                OnPropertyChanged(()=>IdEmpresa);
            }
        }

        public int IdAnoAgricola
        {
            get
            {
                return idAnoAgricola;
            }
            set
            {
                if (idAnoAgricola == value)
                    return;

                idAnoAgricola = value;
                // Dropping the cached year forces `AnoAgricola` to reload it; the `Cultura`
                // notification is raised here as well.
                anoAgricola = null;

                OnPropertyChanged(() => AnoAgricola);
                OnPropertyChanged(() => Cultura);
                OnPropertyChanged(() => IdAnoAgricola);
            }
        }

        public int IdCultura
        {
            get
            {
                return idCultura;
            }
            set
            {
                if (idCultura == value)
                    return;

                idCultura = value;
                // Clears the cached culture so the next `Cultura` read queries the repository with
                // the new id.
                cultura = null;
                OnPropertyChanged(() => Cultura);
                OnPropertyChanged(() => IdCultura);
            }
        }
  
        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null)
                    return anoAgricola;

                // Loaded on first access and then reused; a missing year throws instead of
                // returning null, and the loaded object gets the same repository so it can run its
                // own queries.
                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricola);

                if (anoAgricola == null)
                    throw new Exception("Ano não encontrado!");

                anoAgricola.Repositorio = repositorio;

                return anoAgricola;
            }
        }

        public CulturaBO Cultura
        {
            get
            {
                if (cultura != null)
                    return cultura;

                // Same lazy pattern as `AnoAgricola`: queried once per id, throws when not found,
                // then handed this repository.
                cultura = repositorio.Culturas.Consulta(idCultura);

                if (cultura == null)
                    throw new Exception("Cultura não encontrada!");

                cultura.Repositorio = repositorio;

                return cultura;
            }
        }

        /// <summary>
        /// Each cost is posted in reverse on its own account: a positive `Valor` is credited and a
        /// negative one debited. The culture-in-formation account takes the positive total as one
        /// debit and the negative total as one credit. Example: costs +100 on A and -30 on B give A
        /// credit 100, B debit 30, formation debit 100, formation credit 30, with `Valor` 130.
        /// Debits and credits are equal. The entry's net effect on the formation account equals the
        /// sum of all costs.
        /// </summary>
        public LancamentoContabilBO ContabilizaAtivacao(IEnumerable<DataTransfer.DTO.CustoAAtivarDTO> custos, DateTime dataDeReferencia)
        {
            if (Cultura.IdContaCulturasEmFormacao == null || Cultura.IdContaCulturasEmFormacao == 0)
                throw new Exception("Conta contábil de culturas em formação não atribuída para " + Cultura.Nome + "!");
            
            // `custos` is enumerated three times here and in the loop, so it must yield the same
            // items on each pass.
            var somaDossaldosDebitos = custos.Where(t => t.Valor > 0).Select(t=>t.Valor).Sum();

            // Negative costs are negated, so this total is positive and becomes the single credit
            // on the formation account.
            var somaDosSaldosCreditos = custos.Where(t=> t.Valor < 0).Select(t=> -t.Valor).Sum();

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = dataDeReferencia,
                Historico = "ATIVAÇÃO DOS CUSTOS DE " + Cultura.Nome + " - " + AnoAgricola.AnoFormatado,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                Origem = "Ativação de custos",
                IsTransferenciaDeSaldo = false,
                Valor = somaDossaldosDebitos + somaDosSaldosCreditos
            };

            // Later property changes on this object reach the entry through its `OrigemChanged`
            // handler.
            PropertyChanged += lancamento.OrigemChanged;

            foreach (var t in custos)
            {
                // Zero-valued costs produce no line. They would have neither a debit nor a credit.
                if (t.Valor == 0)
                    continue;

                LancamentoContabilBO.Partida p = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = t.IdContaContabil,
                    ValorDebito = t.Valor < 0 ? -t.Valor : (decimal?)null,
                    ValorCredito = t.Valor > 0 ? t.Valor : (decimal?)null
                };

                lancamento.AdicionaPartida(p);
            }

            // Each side of the formation account gets a line only when its total is non-zero. With
            // all costs positive, only the debit line is added.
            if (somaDossaldosDebitos != 0)
            {
                LancamentoContabilBO.Partida p = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = Cultura.IdContaCulturasEmFormacao.Value,
                    ValorDebito = somaDossaldosDebitos
                };

                lancamento.AdicionaPartida(p);
            }

            if (somaDosSaldosCreditos != 0)
            {
                LancamentoContabilBO.Partida p = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = Cultura.IdContaCulturasEmFormacao.Value,
                    ValorCredito = somaDosSaldosCreditos
                };

                lancamento.AdicionaPartida(p);
            }

            return lancamento;
        }

        /// <summary>
        /// A positive `valor` credits the culture-in-formation account and debits CMV. A negative
        /// one does the reverse. The CMV side is split across the sales summaries in proportion to
        /// their quantity. Each part carries that sale's business unit, so CMV is charged per unit.
        /// It throws when either account is unset on the culture.
        /// </summary>
        public LancamentoContabilBO ContabilizaAjusteDeCmv(decimal valor, IEnumerable<DataTransfer.DTO.SumarioDeVendasPorMesDTO> vendas, DateTime dataDeReferencia)
        {
            if (Cultura.IdContaCulturasEmFormacao == null || Cultura.IdContaCulturasEmFormacao == 0)
                throw new Exception("Conta contábil de culturas em formação não atribuída para " + Cultura.Nome + "!");

            if (Cultura.IdContaCmv == null || Cultura.IdContaCmv == 0)
                throw new Exception("Conta contábil de CMV não atribuída para " + Cultura.Nome + "!");

            // Total quantity sold, used as the denominator for each sale's share.
            var totalDeSacas = vendas.Sum(v => v.Quantidade);

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = dataDeReferencia,
                Historico = "AJUSTE DE CMV DE " + Cultura.Nome + " - " + AnoAgricola.AnoFormatado,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                Origem = "Ativação de custos",
                Valor = Math.Abs(valor)
            };

            // Links the entry to this object's `PropertyChanged`, as in `ContabilizaAtivacao`.
            PropertyChanged += lancamento.OrigemChanged;

            var p = new LancamentoContabilBO.Partida
            {
                IdContaContabil = Cultura.IdContaCulturasEmFormacao.Value,
                ValorDebito = valor < 0 ? -valor : (decimal?)null,
                ValorCredito = valor > 0 ? valor : (decimal?)null
            };

            lancamento.AdicionaPartida(p);

            // `restante` tracks how much of |valor| is still unassigned. `quantidadeRestante`
            // tracks how much quantity is left to visit.
            var restante = Math.Abs(valor);
            var quantidadeRestante = totalDeSacas;

            foreach(var venda in vendas)
            {
                quantidadeRestante -= venda.Quantidade;
                // When the remaining quantity reaches zero, that sale takes the whole remainder,
                // so the parts add up exactly to |valor| despite rounding. Example: valor 100 with
                // three sales of 1 each gives 33.33, 33.33, then 33.34.
                var parcela = quantidadeRestante == 0 ? restante : decimal.Round(Math.Abs(valor) * venda.Quantidade / totalDeSacas, 2);
                restante -= parcela;

                p = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = Cultura.IdContaCmv.Value,
                    IdUnidadeDeNegocios = venda.IdUnidadeDeNegocio,
                    ValorDebito = valor > 0 ? parcela : (decimal?)null,
                    ValorCredito = valor < 0 ? parcela : (decimal?)null
                };

                lancamento.AdicionaPartida(p);
            }

            return lancamento;
        }

        /// <summary>
        /// Posts the net of all per-item adjustments once against the culture-in-formation account.
        /// A positive net is credited there, a negative one debited. Each stock account then gets
        /// the opposite side: a positive adjustment is debited, a negative one credited.
        /// Adjustments are keyed by (IdItem, IdLocal). The entry is flagged as a balance transfer,
        /// unlike the activation entry.
        /// </summary>
        public LancamentoContabilBO ContabilizaAjusteFinanceiroDeEstoque(IEnumerable<DataTransfer.DTO.SaldoEmEstoquePorMesDTO> saldosEmEstoque, Dictionary<(int, int), decimal> valoresDosAjustes, DateTime dataDeReferencia)
        {
            if (Cultura.IdContaCulturasEmFormacao == null || Cultura.IdContaCulturasEmFormacao == 0)
                throw new Exception("Conta contábil de culturas em formação não atribuída para " + Cultura.Nome + "!");

            // The formation line uses the net total, so debits equal credits only when every
            // dictionary key is matched by some stock balance below.
            var soma = (valoresDosAjustes.Values).Sum();

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = dataDeReferencia,
                Historico = "AJUSTE DE CUSTO MÉDIO DE " + Cultura.Nome + " - " + AnoAgricola.AnoFormatado + " (ATIVAÇÃO DOS CUSTOS)",
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = IdEmpresa,
                Origem = "Ativação de custos",
                IsTransferenciaDeSaldo = true,
                Valor = Math.Abs(soma)
            };
            
            PropertyChanged += lancamento.OrigemChanged;

            var p = new LancamentoContabilBO.Partida
            {
                IdContaContabil = Cultura.IdContaCulturasEmFormacao.Value,
                ValorDebito = soma < 0 ? -soma : (decimal?)null,
                ValorCredito = soma > 0 ? soma : (decimal?)null
            };

            lancamento.AdicionaPartida(p);

            foreach (var saldoDeEstoque in saldosEmEstoque)
            {
                // Balances without an adjustment for their item and location produce no line.
                if (!valoresDosAjustes.ContainsKey((saldoDeEstoque.IdItem, saldoDeEstoque.IdLocal)))
                    continue;

                var valor = valoresDosAjustes[(saldoDeEstoque.IdItem, saldoDeEstoque.IdLocal)];

                p = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = saldoDeEstoque.IdContaContabil,
                    ValorDebito = valor > 0 ? valor : (decimal?)null,
                    ValorCredito = valor < 0 ? -valor : (decimal?)null
                };

                lancamento.AdicionaPartida(p);
            }

            return lancamento;
        }

        /// <summary>
        /// Creates a value-only stock movement. Quantity, volumes and average cost are zero, and
        /// only the absolute value is carried. A positive `valor` is an ENTRADA; zero or negative
        /// is a SAIDA. The reference date comes from the caller, while `DataEHora` is the current
        /// clock time.
        /// </summary>
        public Estoques.MovimentoDeEstoqueBO CriaMovimentoDeAjusteFinanceiroDeEstoque(DataTransfer.DTO.SaldoEmEstoquePorMesDTO saldoDeEstoque, int idUsuario, decimal valor, DateTime dataDeReerencia)
        {
            var movimento = new Estoques.MovimentoDeEstoqueBO
            {
                CustoMedio = 0,
                DataEHora = DateTime.Now,
                DataReferencia = dataDeReerencia,
                Historico = "AJUSTE DE CUSTO MÉDIO DE " + Cultura.Nome + " - " + AnoAgricola.AnoFormatado + " (ATIVAÇÃO DOS CUSTOS)",
                IdItem = saldoDeEstoque.IdItem,
                IdLocal = saldoDeEstoque.IdLocal,
                IdUnidadeDeMedida = saldoDeEstoque.IdUnidadeDeMedida,
                IdUnidadeDeVolume = saldoDeEstoque.IdUnidadeDeMedida,
                IdUsuario = idUsuario,
                Multiplo = 1,
                Natureza = (valor > 0) ? "ENTRADA" : "SAIDA",
                NumeroDeVolumes = 0,
                NumeroDocumento = string.Empty,
                Origem = "Ativação de custos",
                Quantidade = 0,
                Valor = Math.Abs(valor)
            };

            // The movement, like the ledger entries, listens to this object's `PropertyChanged`
            // through `OrigemChanged`.
            PropertyChanged += movimento.OrigemChanged;

            return movimento;
        }
    }
}
