/*
 * Computes storage costs per storage location and fortnight for one stock item, then lets chosen
 * cost records have their technical loss set to zero. CalculaCustos builds an empty record for
 * every location and fortnight, fills in stock entries and exits from the movements, adds
 * reception charges from the humidity of each delivery, and then works out the running base,
 * technical loss, stock and storage cost in date order. Records are matched to movements and
 * deliveries by hash code, so those steps depend on how CustoDeArmazenagemBO computes GetHashCode.
 * ZeraQuebrasTecnicas recomputes running stock over all saved records for a location and item.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.interfaces;
using Domain.service;
using Infra.Type;

#endregion

namespace Domain.Graos
{
    public class CustoDeArmazenagemService : BasicService
    {
        public CustoDeArmazenagemService(IRepositorio repositorio) { this.repositorio = repositorio; }

        #region Métodos Públicos

        /// <summary>
        /// Records before QuinzenaInicial are built and calculated so that running balances carry
        /// forward, and are then dropped by the final filter.
        /// </summary>
        public List<CustoDeArmazenagemBO> CalculaCustos(ParametrosCustosDeArmazenagemDTO        parametros,
                                                        IEnumerable<UmidadePorRomaneioDTO>     umidadesPorRomaneio) {
            // Starts at the fortnight of the earliest movement for these locations and item, or at
            // a copy of QuinzenaInicial when there are none.
            var quinzenaDoPrimeiroMovimento = repositorio
               .MovimentosDeEstoque
               .ConsultaMenorDataDeReferencia(parametros.IdsLocaisDeArmazenagem,
                                              parametros.IdItemDeEstoque) is {} dataDeReferenciaMinima
                                                 ? new Quinzena(dataDeReferenciaMinima)
                                                 : parametros.QuinzenaInicial.Clona();
            var custos = CriaCustosVazios();
            // The order of these steps matters: the last one reads Entradas and Saidas, which the
            // earlier steps fill in.
            PreencheQuantidadesEMovimentacoesDeEntradasESaidasDe(custos, quinzenaDoPrimeiroMovimento);
            PreencheRecepcaoConformeTabelaDeRecepcaoPara(custos, umidadesPorRomaneio);
            CalculaBaseDeCalculoQuebraTecnicaEmassa(custos);
            return custos.Where(c => c.Quinzena.MaiorOuIgualA(parametros.QuinzenaInicial)).ToList();

            List<CustoDeArmazenagemBO> CriaCustosVazios() {
                var custos = new List<CustoDeArmazenagemBO>();
                foreach (var idLocal in parametros.IdsLocaisDeArmazenagem) {
                    var quinzena = quinzenaDoPrimeiroMovimento.Clona();
                    // Both ends are inclusive, so each location gets one record per fortnight from
                    // the start through QuinzenaFinal.
                    while (parametros.QuinzenaFinal.MaiorOuIgualA(quinzena)) {
                        var custo = new CustoDeArmazenagemBO {
                            IdLocalDeArmazenagem    = idLocal
                          , IdItemDeEstoque         = parametros.IdItemDeEstoque
                          , NumeroDaQuinzena        = quinzena.Numero
                          , Ano                     = quinzena.Ano
                          , Mes                     = quinzena.Mes
                          , Repositorio             = repositorio
                        };
                        custos.Add(custo);
                        quinzena.Incrementa(1);
                    }
                }

                return custos;
            }

            void PreencheQuantidadesEMovimentacoesDeEntradasESaidasDe(List<CustoDeArmazenagemBO> custos, Quinzena quinzenaDoPrimeiroMovimento) {
                // Days 1 to 15 fall in fortnight 1 and days 16 onward in fortnight 2. Entries and
                // exits are summed separately by the value of Natureza.
                var movimentos = from movimento in repositorio.MovimentosDeEstoque.QueryMovimentos
                                 where parametros.IdsLocaisDeArmazenagem.Contains(movimento.IdLocal) && movimento.IdItem == parametros.IdItemDeEstoque && movimento.DataReferencia >= quinzenaDoPrimeiroMovimento.DataInicial && movimento.DataReferencia <= parametros.QuinzenaFinal.DataFinal
                                 group movimento by new { movimento.IdLocal, movimento.IdItem, Ano = movimento.DataReferencia.Year, Mes = movimento.DataReferencia.Month, NumeroDaQuinzena = movimento.DataReferencia.Day <= 15 ? 1 : 2 } into grupo
                                 select new { grupo.Key.IdLocal, grupo.Key.IdItem, grupo.Key.Ano, grupo.Key.Mes, grupo.Key.NumeroDaQuinzena, Entradas = grupo.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : 0), Saidas = grupo.Sum(m => m.Natureza == "SAIDA" ? m.Quantidade : 0) };
                // ToDictionary throws if two records share a hash code. The key built below must
                // hash the same way as a record does, or the movement is skipped.
                var dicionarioDeMovimentos = custos.ToDictionary(c => c.GetHashCode());
                // A movement group with no matching record is ignored.
                foreach (var movimento in movimentos.ToList())
                    if (dicionarioDeMovimentos.ContainsKey((movimento.IdLocal.ToString("000") + movimento.IdItem.ToString("00000") + movimento.Ano.ToString("0000") + movimento.Mes.ToString("00") + movimento.NumeroDaQuinzena.ToString("0")).GetHashCode())) {
                        var custoDaQuinzena = dicionarioDeMovimentos[(movimento.IdLocal.ToString("000") + movimento.IdItem.ToString("00000") + movimento.Ano.ToString("0000") + movimento.Mes.ToString("00") + movimento.NumeroDaQuinzena.ToString("0")).GetHashCode()];
                        custoDaQuinzena.Entradas = (int)movimento.Entradas;
                        custoDaQuinzena.Saidas   = (int)movimento.Saidas;
                    }
            }

            void PreencheRecepcaoConformeTabelaDeRecepcaoPara(IEnumerable<CustoDeArmazenagemBO> custos, IEnumerable<UmidadePorRomaneioDTO> umidadesPorRomaneio) {
                var tabelaDeCustos = repositorio.TabelasDeCustosDeRecepcao.Consulta(parametros.IdTabelaDeCustosDeRecepcao);
                // A missing reception table stops the whole calculation.
                if (tabelaDeCustos == null) throw new Exception("Tabela de custos de recepção não encontrada!");
                var dicionarioDeCustos = custos.ToDictionary(c => c.GetHashCode());
                foreach (var romaneio in umidadesPorRomaneio) {
                    // Picks the band with the lowest Umidade at or above the observed humidity. If
                    // the humidity is above every band, faixa is null and the delivery adds no
                    // charge.
                    var faixa = tabelaDeCustos.Faixas.Where(f => f.Umidade >= romaneio.PercentagemObservada).OrderBy(f => f.Umidade).FirstOrDefault();
                    if (faixa           != null &&
                        dicionarioDeCustos.ContainsKey((romaneio.IdLocalDestino.ToString("000") + romaneio.IdItemDeEstoque.ToString("00000") + romaneio.Ano.ToString("0000") + romaneio.Mes.ToString("00") + romaneio.Quinzena.ToString("0")).GetHashCode())) {
                        var custo = dicionarioDeCustos[(romaneio.IdLocalDestino.ToString("000") + romaneio.IdItemDeEstoque.ToString("00000") + romaneio.Ano.ToString("0000") + romaneio.Mes.ToString("00") + romaneio.Quinzena.ToString("0")).GetHashCode()];
                        // Converts the net weight to tonnes: for example, 30000 becomes 30.
                        var peso  = (decimal)romaneio.PesoLiquidoDestino / 1000M;
                        // For monetary charging, 30 t at a CustoPorTonelada of 5.50 adds 165.00.
                        // Otherwise a 2% retention adds 30 × 2 / 100 × 1000 = 600 to
                        // RetencaoRecepcao.
                        if (parametros.FormaDeCobrancaDosCustosDeRecepcao == "Monetária")
                            custo.CustoRecepcao += decimal.Round(peso  * faixa.CustoPorTonelada, 2);
                        else custo.RetencaoRecepcao += (int)decimal.Round(peso                   * faixa.PercDeRetencao / 100M * 1000, 0);
                    }
                }
            }

            void CalculaBaseDeCalculoQuebraTecnicaEmassa(IEnumerable<CustoDeArmazenagemBO> custos) {
                // Each location and item is processed separately in ascending fortnight order,
                // because the sums below rely on earlier records already being calculated.
                var agrupamentoPorLocalEItem = from custo in custos
                                               group custo by new { custo.IdLocalDeArmazenagem, custo.IdItemDeEstoque } into grupo
                                               select new { grupo.Key.IdLocalDeArmazenagem, grupo.Key.IdItemDeEstoque, Custos = grupo.OrderBy(c => c.Quinzena.ToInteger).ToList() };

                foreach (var agrupamento in agrupamentoPorLocalEItem.ToList())
                    for (var i = 0; i < agrupamento.Custos.Count; i++) {
                        var custo                        = agrupamento.Custos[i];
                        // Entries are summed over records 0 to i−2. Exits are summed over records
                        // 0 to i, including the current one. Technical losses are summed over
                        // records 0 to i−1. For example, at i = 2 this uses the entries of record
                        // 0, the exits of records 0 to 2 and the losses of records 0 and 1.
                        var totalDeEntradasDasAnteriores = i < 2 ? 0 : agrupamento.Custos.Take(i - 1).Sum(c => c.Entradas);
                        var totalDeSaidasDasPosteriores  = agrupamento.Custos.Take(i + 1).Sum(c => c.Saidas);
                        var totalDeQuebrasTecnicasAteOAtual = i < 1 ? 0 : agrupamento.Custos.Take(i).Sum(c => c.QuebraTecnica);
                        custo.BaseDeCalculo = totalDeEntradasDasAnteriores - totalDeSaidasDasPosteriores - totalDeQuebrasTecnicasAteOAtual;
                        // A negative base is clamped to zero, so no loss or storage cost is
                        // charged on it.
                        if (custo.BaseDeCalculo < 0)
                            custo.BaseDeCalculo = 0;
                        // Loss is charged only from QuinzenaInicial onward. Because the loop runs
                        // in order, this value feeds the loss sum of every later record.
                        custo.QuebraTecnica = custo.Quinzena.MaiorOuIgualA(parametros.QuinzenaInicial) ? (int)Math.Round(custo.BaseDeCalculo * (parametros.PercentagemDeQuebraTecnica / 100), 0) : 0;
                        var estoqueAnterior         = i < 1 ? 0 : agrupamento.Custos[i - 1].Estoque;
                        var quebraTecnicaDaQuinzena = i < 1 ? 0 : agrupamento.Custos[i - 1].QuebraTecnica;
                        // Stock deducts the previous fortnight's loss, not the current one. The
                        // first record starts from zero.
                        custo.Estoque = estoqueAnterior + custo.Entradas - custo.Saidas - quebraTecnicaDaQuinzena;
                        var toneladas = custo.BaseDeCalculo / 1000M;
                        // A base of 50000 is 50 t, so a rate of 1.20 gives 60.00.
                        custo.CustoArmazenagem = decimal.Round(toneladas * parametros.TaxaDeArmazenagem, 2);
                    }
            }
        }

        public void ZeraQuebrasTecnicas(IEnumerable<int> idsCustos) {
            var custos       = repositorio.CustosDeArmazenagem.ListaCustos(idsCustos).ToDictionary(c => c.Id);
            // Throws if any id is not found or is repeated, since either case makes the counts
            // differ.
            if (custos.Count != idsCustos.Count()) throw new Exception("Falha ao recuperar os custos!");
            // The loaded records are associated with the repository before their values are
            // changed.
            repositorio.Associa(custos.Values);
            // The location and item are taken from the first loaded record, and all of that pair's
            // records are then recomputed.
            var idLocal = custos.Values.First().IdLocalDeArmazenagem;
            var idItem  = custos.Values.First().IdItemDeEstoque;
            var todosOsCustosDesseLocalEItem = repositorio.CustosDeArmazenagem.ListaCustos(idLocal, idItem);
            // The earliest fortnight is found by taking the lowest year, then the lowest month
            // within it, then the lowest fortnight number.
            var anoInicial                   = todosOsCustosDesseLocalEItem.Min(c => c.Ano);
            var mesInicial                   = todosOsCustosDesseLocalEItem.Where(c => c.Ano == anoInicial).Min(c => c.Mes);
            var numeroDaQuinzenaInicial      = todosOsCustosDesseLocalEItem.Where(c => c.Ano == anoInicial && c.Mes == mesInicial).Min(c => c.NumeroDaQuinzena);
            var quinzenaInicial              = new Quinzena(anoInicial, mesInicial, numeroDaQuinzenaInicial);
            var custosAAtualizar             = new List<CustoDeArmazenagemBO>();
            var custoDaQuinzenaAnterior      = new CustoDeArmazenagemBO();
            // The running stock depends on ListaCustos returning records in date order. The first
            // recomputed record uses a newly created record as its predecessor.
            foreach (var custoDaQuinzena in todosOsCustosDesseLocalEItem)
                if (quinzenaInicial.MaiorQue(custoDaQuinzena.Quinzena)) {
                    custoDaQuinzenaAnterior = custoDaQuinzena;
                    continue;
                } else {
                    custoDaQuinzena.Estoque = custoDaQuinzenaAnterior.Estoque + custoDaQuinzena.Entradas - custoDaQuinzena.Saidas - custoDaQuinzenaAnterior.QuebraTecnica;
                    // Only the requested records are zeroed. Because the next record subtracts the
                    // previous loss, zeroing one raises the stock of the records that follow it.
                    if (custos.ContainsKey(custoDaQuinzena.Id)) custoDaQuinzena.ZeraQuebraTecnica();
                    custosAAtualizar.Add(custoDaQuinzena);
                    custoDaQuinzenaAnterior = custoDaQuinzena;
                }
            // Every recomputed record is saved, not only the zeroed ones, and then all changes are
            // committed together.
            repositorio.CustosDeArmazenagem.SalvaCustos(custosAAtualizar);
            repositorio.SubmitChanges();
        }

        #endregion
    }
}
