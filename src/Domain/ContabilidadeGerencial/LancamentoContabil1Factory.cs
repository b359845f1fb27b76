/*
 * Builds double-entry accounting entries (LancamentoContabilBO) from payables and receivables,
 * advance-billing offsets, cost allocations, service orders, feed consumption, stock movements,
 * grain shipment tickets (romaneios), freight, exchange-rate variation and interest-provision
 * write-offs, and input-application sheets. Each overload fills a header and then adds partidas
 * through AdicionaPartida: company, crop year, date, history text, origin label and id, and Valor.
 * Partidas are one-sided: each sets either ValorDebito or ValorCredito and leaves the other null.
 * Where debits come from rounded shares, the code corrects the cents before the offsetting credit
 * is added, either in place or through AjustaDebitos. Missing accounts or source entries raise a
 * plain Exception with a Portuguese message.
 */
using DataTransfer;
using DataTransfer.DTO;
using Domain.ControleAgricola;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.entity;
using Infra.Service;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Domain.ContabilidadeGerencial
{
    /// <summary>
    /// The class has no fields, so one instance can serve any number of calls. Each method builds
    /// and returns a new LancamentoContabilBO, or a list of them, from its arguments alone.
    /// </summary>
    public class LancamentoContabil1Factory
    {
        
        /// <summary>
        /// Uses an existing entry as a template for a payable. Atualiza copies the model into a
        /// fresh BO, and the header fields that belong to the payable are then overwritten. Only
        /// the header Valor is replaced. Nothing here rescales partidas that came from the model.
        /// </summary>
        public LancamentoContabilBO Cria(LancamentoContabilDTO modelo, ContaAPagarBO contaAPagar)
        {
            LancamentoContabilBO factoried = new LancamentoContabilBO();
            factoried.Atualiza(modelo);

            // Cleared so that the new entry does not carry the TimeStamp copied from the model.
            factoried.TimeStamp = null;
            // The model's history first goes through HistoricoContabilParser.RemoveVencimento,
            // then the payable's own due date is appended. A due date on the 5th of March gives "
            // VENCIMENTO 05/03/" followed by the four-digit year. A null DataVencimento formats as
            // empty, which leaves just " VENCIMENTO ".
            factoried.Historico = new HistoricoContabilParser().RemoveVencimento(
                factoried.Historico) + String.Format(" VENCIMENTO {0:dd/MM/yyyy}", contaAPagar.DataVencimento);
            // DataEmissao.Value throws InvalidOperationException when the payable has no emission
            // date, so callers must supply one.
            factoried.DataReferencia = contaAPagar.DataEmissao.Value;
            factoried.IdOrigem = contaAPagar.Id;
            factoried.Valor = contaAPagar.ValorPrincipal;

            return factoried;
        }
        /// <summary>
        /// Mirrors the payable overload for a receivable: copy the model, clear TimeStamp, swap the
        /// due-date suffix, then take emission date, id and principal from the receivable.
        /// </summary>
        public LancamentoContabilBO Cria(LancamentoContabilDTO modelo, entity.ContaAReceber contaAReceber)
        {
            LancamentoContabilBO factoried = new LancamentoContabilBO();
            factoried.Atualiza(modelo);


            factoried.TimeStamp = null;
            factoried.Historico = new HistoricoContabilParser().RemoveVencimento(factoried.Historico) + String.Format(" VENCIMENTO {0:dd/MM/yyyy}", contaAReceber.DataVencimento);
            // As with payables, a receivable without DataEmissao makes .Value throw.
            factoried.DataReferencia = contaAReceber.DataEmissao.Value;
            factoried.IdOrigem = contaAReceber.Id;
            factoried.Valor = contaAReceber.ValorPrincipal;


            return factoried;
        }

        /// <summary>
        /// Offsets services that were billed in advance. The amount is the smaller of ValorTotal
        /// and SaldoFaturamentoAntecipado. A total of 1,000 against a balance of 600 posts 600. A
        /// total of 400 against 600 posts 400. The entry is dated today and holds one debit and one
        /// credit of that same amount, so it balances by construction.
        /// </summary>
        public LancamentoContabilBO Cria(FaturavelDTO faturavel, int idAnoAgricola, int idContaDebito)
        {
            var factoried = new LancamentoContabilBO()
            {
                DataReferencia = DateTime.Today,
                Historico = "COMPENSAÇÃO DE FATURAMENTO ANTECIPADO DE SERVIÇOS",
                IdAnoAgricola = idAnoAgricola,
                IdEmpresa = faturavel.IdEmpresa,
                IdOrigem = faturavel.Id,
                Origem = "Compensação Fat. Antecipado",
                Valor =  faturavel.ValorTotal > faturavel.SaldoFaturamentoAntecipado ? faturavel.SaldoFaturamentoAntecipado : faturavel.ValorTotal
            };

            // The debit side is tagged with the billed party (IdSacado) as client. The credit side
            // below carries the business unit instead.
            var partida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = idContaDebito,
                ValorDebito = factoried.Valor,
                IdClienteFornecedor = faturavel.IdSacado
            };

           factoried.AdicionaPartida(partida);

            // The credit goes to the billable's revenue account for the same amount as the debit.
            partida = new LancamentoContabilBO.Partida()
            {
               IdContaContabil = faturavel.IdContaDeReceita,
               IdUnidadeDeNegocios = faturavel.IdUnidadeDeNegocio,
               ValorCredito = factoried.Valor,
            };

            factoried.AdicionaPartida(partida);

            return factoried;

        }
        /// <summary>
        /// Allocates one amount across service contracts. A single credit for the whole
        /// ValorARatear comes out of the origin account. Then each contract with a non-zero Valor
        /// gets a debit on that same account, tied to the contract through IdVinculo. The contract
        /// values are used as given, with no rounding or correction. The entry only balances when
        /// those values add up to ValorARatear.
        /// </summary>
        public LancamentoContabilBO Cria(RateioPorContratoDTO rateio)
        {
            // DateTime.SpecifyKind only marks the reference date as UTC. It does not shift the
            // clock value.
            var factoried = new LancamentoContabilBO()
            {
                DataReferencia = DateTime.SpecifyKind(rateio.DataDeReferencia, DateTimeKind.Utc),
                Historico = "Rateio",
                IdAnoAgricola = rateio.IdAnoAgricola,
                IdEmpresa = rateio.IdEmpresa,
                IdOrigem = 0,
                Origem = "Rateio",
                Valor = rateio.ValorARatear
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida()
            {
                IdCentroDeCustos = rateio.IdCentroDeCustos,
                IdUnidadeDeNegocios = rateio.IdUnidadeDeNegocio,
                IdContaContabil = rateio.ContaDeOrigem.Id,
                ValorCredito = rateio.ValorARatear
            };
            factoried.AdicionaPartida(partida);

            // Contracts with a zero value are skipped, so no empty debit lines are produced.
            foreach (var contrato in rateio.Contratos.Where(c => c.Valor != 0M).AsEnumerable())
            {
                partida = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = rateio.ContaDeOrigem.Id,
                    IdUnidadeDeNegocios = contrato.IdUnidadeDeNegocio,
                    IdVinculo = contrato.IdContrato,
                    TipoDeVinculo = "Contrato de serviços",
                    ValorDebito = contrato.Valor
                };

                factoried.AdicionaPartida(partida);
            }

            return factoried;

        }
        /// <summary>
        /// Allocates one origin by percentage across destinations. One credit of
        /// origem.ValorARatear is followed by one debit per destination on the same account. Each
        /// debit is rounded to cents, and any leftover cents are pushed into the last partida so
        /// that debits match the credit.
        /// </summary>
        public LancamentoContabilBO Cria(RateioDTO rateio, RateioDTO.Origem origem)
        {
            var factoried = new LancamentoContabilBO
            {
                DataReferencia = rateio.DataDeReferencia,
                Historico = "Rateio",
                IdAnoAgricola = rateio.IdAnoAgricola,
                IdEmpresa = rateio.IdEmpresa,
                IdOrigem = 0,
                Origem = "Rateio",
                Valor = origem.ValorARatear
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida()
            {
                IdCentroDeCustos = rateio.IdCentroDeCustos,
                IdUnidadeDeNegocios = rateio.IdUnidadeDeNegocio,
                IdContaContabil = origem.IdContaContabil,
                ValorCredito = origem.ValorARatear
            };
            factoried.AdicionaPartida(partida);

            // TipoDeDestino 1 means the destination id is a cost center. Any other value treats it
            // as a service contract, recorded through IdVinculo and TipoDeVinculo. Each share is
            // round(ValorARatear × Percentagem / 100, 2) with the default banker's rounding. For
            // example, 100.00 split three ways at 33.33% gives 33.33 each.
            foreach(var destino in rateio.Destinos)
            {
                partida = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = origem.IdContaContabil,
                    IdCentroDeCustos = destino.TipoDeDestino == 1 ? destino.IdDestino : (int?)null,
                    IdUnidadeDeNegocios = destino.IdUnidadeDeNegocio,
                    IdVinculo = destino.TipoDeDestino != 1 ? destino.IdDestino : (int?)null,
                    TipoDeVinculo = destino.TipoDeDestino == 1 ? null : "Contrato de serviços",
                    ValorDebito = decimal.Round(origem.ValorARatear * (destino.Percentagem / 100M), 2)
                };

                factoried.AdicionaPartida(partida);
            }

            // Sum skips the credit partida's null ValorDebito, so this is the credit minus the
            // rounded debits. In the 100.00 example it is 100.00 − 99.99 = 0.01. Percentages that
            // do not total 100 also land here, and the last destination absorbs the whole gap.
            decimal? diferenca = origem.ValorARatear - factoried.Partidas.Sum(p => p.ValorDebito);
            if(diferenca != 0)
            {
                // Last() is the most recently added partida, which is the final destination's
                // debit when there is at least one destination. It receives the correction, so
                // 33.33 becomes 33.34.
                LancamentoContabilBO.Partida ultimaPartida = factoried.Partidas.Last();
                ultimaPartida.ValorDebito = ultimaPartida.ValorDebito + diferenca;
            }


            return factoried;

        }

        /// <summary>
        /// Charges a service order to each field (lavoura) it covers. The header amount is
        /// round(ValorPorHa × AreaTotal, 2). Each field gets its own rounded debit of ValorPorHa ×
        /// Area. The per-field debits are handed to AjustaDebitos together with the header amount.
        /// Only after that is one credit added to the supplier of the linked purchase order.
        /// </summary>
        public LancamentoContabilBO Cria(OrdemDeServicoBO ordem, int idContaDebito)
        {
            // Lavouras.First() throws InvalidOperationException on an order with no fields, and
            // ValorPorHa.Value throws when no rate is set. The company comes from the first field
            // only.
            var factoried = new LancamentoContabilBO
            {
                DataReferencia = ordem.DataDeEmissao,
                Historico = "SERVIÇOS DE " + ordem.Operacao.Nome + " - " + ordem.Cultura.Nome + " SAFRA " + ordem.AnoAgricola.AnoFormatado + " " + ordem.Safra,
                IdAnoAgricola = ordem.IdAnoAgricola,
                IdEmpresa = ordem.Lavouras.First().Lavoura.IdEmpresa,
                IdOrigem = ordem.Id,
                NumeroDocumento = String.Format("OS {0}", ordem.Id),
                Origem = "Ordem de serviço",
                Valor = decimal.Round(ordem.ValorPorHa.Value * ordem.AreaTotal, 2)
            };

            foreach (var lavoura in ordem.Lavouras)
            {
                // Each debit uses the field's cost center, plus the business unit of that cost
                // center. With ValorPorHa 10.005 on two 1 ha fields, each rounds half-to-even to
                // 10.00, while the header is 20.01. The two can differ by cents before adjustment.
                LancamentoContabilBO.Partida debitoLavoura = new LancamentoContabilBO.Partida
                {
                    IdCentroDeCustos = lavoura.Lavoura.IdCentroDeCusto,
                    IdContaContabil = idContaDebito,
                    IdUnidadeDeNegocios = lavoura.Lavoura.CentroDeCusto.IdUnidade,
                    ValorDebito = decimal.Round(ordem.ValorPorHa.Value * lavoura.Area, 2)
                };

                factoried.AdicionaPartida(debitoLavoura);
            }

            // This runs before the credit exists, so the list it receives holds only the field
            // debits. It gets the header Valor alongside them.
            factoried.AjustaDebitos(factoried.Partidas.ToList(), factoried.Valor.Value);

            // The supplier account must be set: IdContaFornecedor.Value throws when it is null.
            // The credit carries the supplier id and the full header amount.
            LancamentoContabilBO.Partida partida2 = new LancamentoContabilBO.Partida
            {
                IdContaContabil = ordem.OrdemDeCompra.Fornecedor.IdContaFornecedor.Value,
                IdClienteFornecedor = ordem.OrdemDeCompra.IdFornecedor,
                ValorCredito = factoried.Valor
            };

            factoried.AdicionaPartida(partida2);

            return factoried;
        }

        /// <summary>
        /// Posts one day's feed consumption. The cost center is debited on the stock group's
        /// cost/expense account, and the stock group's own account is credited, both for the stock
        /// movement's value.
        /// </summary>
        public LancamentoContabilBO Cria(ConsumoDeRacaoDTO consumo, MovimentoDeEstoqueBO movimentoDeEstoque, CentroDeCustoBO centroDeCusto)
        {
            // Checked before anything is built, because the debit below needs
            // IdCustoDespesa.Value. The message names the stock group so that the missing setting
            // can be found.
            if (movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa == null)
            {
                throw new Exception("Conta de custo não definida para o grupo de estoque " + movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.Nome + "!");
            }

            // The company comes from the storage location of the movement, not from the
            // consumption record. "###0" prints the id without separators, so 1234 becomes "1234"
            // and 0 becomes "0".
            var factoried = new LancamentoContabilBO
            {
                IdOrigem = consumo.Id,
                Origem = "ConsumoDiarioDeRacao",
                DataReferencia = consumo.DataDeReferencia,
                Historico = "CONSUMO DE " + consumo.NomeDoItemDeEstoque + " EM " + consumo.NomeDoCentroDeCusto + " NESTA DATA",
                IdAnoAgricola = consumo.IdAnoAgricola,
                IdEmpresa = movimentoDeEstoque.LocalDeArmazenagem.IdEmpresa,
                NumeroDocumento = consumo.Id.ToString("###0"),
                Valor = movimentoDeEstoque.Valor
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value,
                IdCentroDeCustos = consumo.IdCentroDeCusto,
                IdUnidadeDeNegocios = centroDeCusto.IdUnidade,
                ValorDebito = movimentoDeEstoque.Valor
            };

            factoried.AdicionaPartida(partida);

            partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorCredito = movimentoDeEstoque.Valor
            };

            factoried.AdicionaPartida(partida);

            return factoried;
        }
        /// <summary>
        /// Rebuilds an accounting entry from a stored stock movement. Each stored partida is copied
        /// field by field. Its Natureza string decides whether the value goes to ValorCredito
        /// ("CREDITO") or ValorDebito ("DEBITO"). Any other text leaves both null. One counterpart
        /// line is added at the end.
        /// </summary>
        public LancamentoContabilBO Cria(entity.MovimentoDeEstoque movimentoDeEstoque, IEnumerable<CentroDeCustoBO> centrosDeCustos)
        {
            // ToDictionary throws ArgumentException if two cost centers share an Id. The
            // dictionary is only used to look up the business unit of each partida's cost center.
            var dicionarioDeCentroDeCustos = centrosDeCustos.ToDictionary(c => c.Id);
            var factoried = new LancamentoContabilBO()
            {
                IdEmpresa = movimentoDeEstoque.IdEmpresa,
                IdAnoAgricola = movimentoDeEstoque.IdAnoAgricola,
                Valor = movimentoDeEstoque.Valor,
                NumeroDocumento = movimentoDeEstoque.NumeroDocumento,
                Origem = "MovimentoDeEstoque",
                IdOrigem = movimentoDeEstoque.Id,
                DataReferencia = movimentoDeEstoque.DataReferencia.Value,
                Historico = movimentoDeEstoque.Historico,
            };
            
            // A partida whose cost center is null, or not in the supplied list, gets a null
            // IdUnidadeDeNegocios instead of failing. Ids, TimeStamp and IdLancamento are copied
            // as well, so the result mirrors the stored rows.
            foreach (var partida in movimentoDeEstoque.Partidas)
            {
                var item = new LancamentoContabilBO.Partida()
                {
                    Historico = partida.Historico,
                    Id = partida.Id,
                    IdCentroDeCustos = partida.IdCentroDeCusto,
                    IdUnidadeDeNegocios = partida.IdCentroDeCusto != null && dicionarioDeCentroDeCustos.ContainsKey((int)partida.IdCentroDeCusto) ? dicionarioDeCentroDeCustos[(int)partida.IdCentroDeCusto].IdUnidade : (int?)null,
                    IdClienteFornecedor = partida.IdClienteFornecedor,
                    IdContaContabil = partida.IdContaContabil,
                    IdLancamento = partida.IdLancamento,
                    IdVinculo = partida.IdVinculo,
                    IsPrevisao = partida.IsPrevisao,
                    Quantidade = partida.Quantidade,
                    TimeStamp = partida.TimeStamp,
                    TipoDeVinculo = partida.TipoDeVinculo,
                    ValorCredito = partida.Natureza == "CREDITO" ? partida.Valor : (decimal?)null,
                    ValorDebito = partida.Natureza == "DEBITO" ? partida.Valor : (decimal?)null
                };            

                factoried.AdicionaPartida(item);
            }
            // The counterpart's side follows the movement: "ENTRADA" debits the counterpart
            // account and "SAIDA" credits it. Any other Natureza leaves both values null.
            // IdClienteFornecedor is set to 0 rather than left null.
            var itemContaContabilContrapartida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = (int)movimentoDeEstoque.IdContaContabilContraPartida,
                IdClienteFornecedor = 0,
                ValorDebito = movimentoDeEstoque.Natureza == "ENTRADA" ? movimentoDeEstoque.Valor : (decimal?)null,
                ValorCredito = movimentoDeEstoque.Natureza == "SAIDA" ? movimentoDeEstoque.Valor : (decimal?)null,
            };

            
            factoried.AdicionaPartida(itemContaContabilContrapartida);

            return factoried;
        }

        /// <summary>
        /// Posts a stock entry that comes from a shipment ticket. The culture's in-formation
        /// account is credited and the stock group's account is debited, both with the movement's
        /// value. The date is the departure date with the time dropped.
        /// IdContaCulturasEmFormacao.Value throws when the culture has no such account.
        /// </summary>
        public LancamentoContabilBO Cria(entity.Romaneio romaneio,MovimentoDeEstoqueBO entrada, GrupoDeEstoqueBO grupo, Lavoura lavoura, CulturaBO cultura)
        {
            var factoried = new LancamentoContabilBO
            {
                DataReferencia = romaneio.DataDaSaida.Date,
                Historico = entrada.Historico,
                NumeroDocumento = "ORIGEM: NF " + romaneio.NumeroNotaFiscalOrigem + ", DESTINO: NF " + romaneio.NumeroNotaFiscalDestino,
                IdAnoAgricola = romaneio.IdAnoAgricola,
                IdEmpresa = lavoura.IdEmpresa,
                IdOrigem = romaneio.Id,
                Origem = "Romaneio",
                Valor = entrada.Valor
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = cultura.IdContaCulturasEmFormacao.Value,
                ValorCredito = entrada.Valor
            };

            factoried.AdicionaPartida(partida);

            partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = grupo.IdContaContabil,
                ValorDebito = entrada.Valor
            };

            factoried.AdicionaPartida(partida);

            return factoried;
        }

        /// <summary>
        /// Balance-transfer form for a ticket, taking the outgoing movement as a DTO. The credit
        /// and the debit use the same stock group account and the same value, and the entry is
        /// flagged IsTransferenciaDeSaldo. The company comes from the storage location.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, MovimentoDeEstoqueDTO saida, GrupoDeEstoqueBO grupoDeEstoque, LocalDeArmazenagemBO localDeArmazenagem)
        {
            var factoried = new LancamentoContabilBO
            {
                DataReferencia = romaneio.DataDaSaida.Date,
                Historico = saida.Historico,
                NumeroDocumento = "ORIGEM: NF " + romaneio.NumeroNotaFiscalOrigem + ", DESTINO: NF " + romaneio.NumeroNotaFiscalDestino,
                IsTransferenciaDeSaldo = true,
                IdAnoAgricola = romaneio.IdAnoAgricola,
                IdEmpresa = localDeArmazenagem.IdEmpresa,
                IdOrigem = romaneio.Id,
                Origem = "Romaneio",
                Valor = saida.Valor
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = grupoDeEstoque.IdContaContabil,
                ValorCredito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = grupoDeEstoque.IdContaContabil,
                ValorDebito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            return factoried;
        }
        /// <summary>
        /// Same as the DTO overload above, but reads Historico and Valor from a
        /// MovimentoDeEstoqueBO.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, MovimentoDeEstoqueBO saida, GrupoDeEstoqueBO grupoDeEstoque, LocalDeArmazenagemBO localDeArmazenagem)
        {
            var factoried = new LancamentoContabilBO
            {
                DataReferencia = romaneio.DataDaSaida.Date,
                Historico = saida.Historico,
                NumeroDocumento = "ORIGEM: NF " + romaneio.NumeroNotaFiscalOrigem + ", DESTINO: NF " + romaneio.NumeroNotaFiscalDestino,
                IsTransferenciaDeSaldo = true,
                IdAnoAgricola = romaneio.IdAnoAgricola,
                IdEmpresa = localDeArmazenagem.IdEmpresa,
                IdOrigem = romaneio.Id,
                Origem = "Romaneio",
                Valor = saida.Valor
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = grupoDeEstoque.IdContaContabil,
                ValorCredito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = grupoDeEstoque.IdContaContabil,
                ValorDebito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            return factoried;
        }


        /// <summary>
        /// Posts the cost of goods sold for an outgoing ticket (DTO form). The stock group account
        /// is credited. The culture's CMV account is debited under the storage location's business
        /// unit. IdContaCmv.Value throws when the culture has none.
        /// </summary>
        public LancamentoContabilBO Cria(entity.Romaneio romaneio, MovimentoDeEstoqueDTO saida, GrupoDeEstoqueBO grupoDeEstoque, LocalDeArmazenagemBO localDeArmazenagem, CulturaBO cultura)
        {
            var factoried = new LancamentoContabilBO
            {
                DataReferencia = romaneio.DataDaSaida.Date,
                Historico = saida.Historico,
                NumeroDocumento = "ORIGEM: NF " + romaneio.NumeroNotaFiscalOrigem + ", DESTINO: NF " + romaneio.NumeroNotaFiscalDestino,
                IdAnoAgricola = romaneio.IdAnoAgricola,
                IdEmpresa = localDeArmazenagem.IdEmpresa,
                IdOrigem = romaneio.Id,
                Origem = "Romaneio",
                Valor = saida.Valor
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida(){
                IdContaContabil = grupoDeEstoque.IdContaContabil,
                ValorCredito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            partida = new LancamentoContabilBO.Partida
            {
                IdUnidadeDeNegocios = localDeArmazenagem.IdUnidadeDeNegocio,
                IdContaContabil = cultura.IdContaCmv.Value,
                ValorDebito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            return factoried;
        }
        /// <summary>
        /// BO form of the cost-of-goods-sold posting above, with the same accounts and amounts.
        /// </summary>
        public LancamentoContabilBO Cria(entity.Romaneio romaneio, MovimentoDeEstoqueBO saida, GrupoDeEstoqueBO grupoDeEstoque, LocalDeArmazenagemBO localDeArmazenagem, CulturaBO cultura)
        {
            var factoried = new LancamentoContabilBO
            {
                DataReferencia = romaneio.DataDaSaida.Date,
                Historico = saida.Historico,
                NumeroDocumento = "ORIGEM: NF " + romaneio.NumeroNotaFiscalOrigem + ", DESTINO: NF " + romaneio.NumeroNotaFiscalDestino,
                IdAnoAgricola = romaneio.IdAnoAgricola,
                IdEmpresa = localDeArmazenagem.IdEmpresa,
                IdOrigem = romaneio.Id,
                Origem = "Romaneio",
                Valor = saida.Valor
            };

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = grupoDeEstoque.IdContaContabil,
                ValorCredito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            partida = new LancamentoContabilBO.Partida
            {
                IdUnidadeDeNegocios = localDeArmazenagem.IdUnidadeDeNegocio,
                IdContaContabil = cultura.IdContaCmv.Value,
                ValorDebito = saida.Valor
            };

            factoried.AdicionaPartida(partida);

            return factoried;
        }

        /// <summary>
        /// Values a shipment from its weight and the list price (PrecoDePauta). Destination weights
        /// are used once PesoLiquidoFinalDestino is positive; otherwise origin weights are used.
        /// DeduzirDescontos selects the final, after-discount weight over the plain net weight. The
        /// chosen weight is rounded to whole kilograms, half to even, so 30,000.5 becomes 30,000.
        /// </summary>
        public LancamentoContabilBO Cria(entity.Romaneio romaneio, ItemDeEstoqueBO itemDeEstoque, Lavoura lavoura, CulturaBO cultura)
        {
            decimal peso = romaneio.PesoLiquidoFinalDestino > 0 ? decimal.Round((decimal)(itemDeEstoque.DeduzirDescontos ? romaneio.PesoLiquidoFinalDestino : romaneio.PesoLiquidoDestino)) : decimal.Round((decimal)(itemDeEstoque.DeduzirDescontos ? romaneio.PesoLiquidoFinalOrigem : romaneio.PesoLiquidoOrigem));

            // The amount is round(peso × PrecoDePauta, 2). For example, 30,000 kg at 0.85 gives
            // 25,500.00. The history is cut to 150 characters through StringExtension.Truncate.
            // The culture's in-formation account is credited and its CMV account is debited.
            var factoried = new LancamentoContabilBO()
            {
                DataReferencia = romaneio.DataDaSaida.Date,
                Historico = StringExtension.Truncate(String.Format("EMBARQUE DE {0} Kg DE {1} DE {2} PARA {3} {4} (CUSTO R$ {5}/Kg)",
                romaneio.PesoLiquidoFinalOrigem, romaneio.NomeDoItemDeEstoque,
                romaneio.CaptionDoLocalDeOrigem, romaneio.NomeDoCliente,
                romaneio.NomeDoLocalDeDestino, romaneio.PrecoDePauta),150),
                
                
                NumeroDocumento = "ORIGEM: NF " + romaneio.NumeroNotaFiscalOrigem + ", DESTINO: NF " + romaneio.NumeroNotaFiscalDestino,
                IdAnoAgricola = romaneio.IdAnoAgricola,
                IdEmpresa = lavoura.IdEmpresa,
                IdOrigem = romaneio.Id,
                Origem = "Romaneio",
                Valor = decimal.Round(peso * romaneio.PrecoDePauta, 2)
            };

            var partida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = cultura.IdContaCulturasEmFormacao.Value,
                ValorCredito = factoried.Valor
            };

            factoried.AdicionaPartida(partida);

            partida = new LancamentoContabilBO.Partida()
            {
                IdUnidadeDeNegocios = lavoura.IdUnidadeDeNegocio,
                IdContaContabil = cultura.IdContaCmv.Value,
                ValorDebito = factoried.Valor
            };

            factoried.AdicionaPartida(partida);

            return factoried;
        }

        /// <summary>
        /// Posts a freight bill (CTRC) for a ticket. One credit for ValorLiquidoFrete goes to the
        /// carrier's supplier account, and one debit is copied from each entry of DebitosDoFrete.
        /// The entry balances only when those debits add up to the net freight.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, LocalDeArmazenagemBO localDeArmazenagem, ClienteFornecedorBO transportadora)
        {
            // The company comes from the storage location when one is given. Otherwise
            // IdProdutor.Value is used, which throws if that id is also null.
            var factoried = new LancamentoContabilBO
            {
                IdOrigem = romaneio.Id,
                Origem = "FreteDeGraos",
                DataReferencia = romaneio.DataDaSaida.Date,
                Historico = "CTRC " + romaneio.NumeroDoConhecimento + " DE " + romaneio.NomeDaTransportadora,
                IdAnoAgricola = romaneio.IdAnoAgricola,
                IdEmpresa = (localDeArmazenagem?.IdEmpresa) ?? romaneio.IdProdutor.Value,
                NumeroDocumento = romaneio.NumeroDoConhecimento,
                Valor = romaneio.ValorLiquidoFrete
            };

            // The carrier's id comes from the ticket, while the account comes from the
            // transportadora argument. Both .Value calls throw when unset.
            var credito = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = romaneio.IdTransportadora.Value,
                IdContaContabil = transportadora.IdContaFornecedor.Value,
                ValorCredito = romaneio.ValorLiquidoFrete
            };

            factoried.AdicionaPartida(credito);

            foreach (var debito in romaneio.DebitosDoFrete)
            {
                var partida = new LancamentoContabilBO.Partida()
                {
                    IdCentroDeCustos = debito.IdCentroDeCustos,
                    IdContaContabil = debito.IdContaContabil,
                    IdUnidadeDeNegocios = debito.IdUnidadeDeNegocios,
                    ValorDebito = debito.ValorDebito
                };

                factoried.AdicionaPartida(partida);
            }

            return factoried;
        }

        /// <summary>
        /// Books the exchange variation still to be realized on a payable: total variation minus
        /// the variation already paid. For example, 1,200 − 200 = 1,000 debits the expense account
        /// and credits the principal's account. 300 − 500 = −200 credits the revenue account 200
        /// and debits the principal's account 200. The header Valor is the absolute amount.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeVariacaoCambialARealizar(ContaAPagar contaAPagar, Dictionary<string, ContaContabilBO> contasContabeis)
        {
            decimal valor = contaAPagar.ValorDaVariacaoCambial - contaAPagar.ValorDaVariacaoCambialPaga;

            ContaContabilBO contaContabil = null;

            // A positive value needs the expense account. Zero or negative needs the revenue
            // account. At exactly zero the revenue account is still required, and both partidas
            // end up with null values.
            if (valor > 0)
            {
                contaContabil = contasContabeis.ContainsKey("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL") ? contasContabeis["CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"] : null;
                if (contaContabil == null)
                {
                    throw new Exception("Conta contábil de despesas de variação cambial a realizar não encontrada!");
                }
            }
            else
            {
                contaContabil = contasContabeis.ContainsKey("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL") ? contasContabeis["CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"] : null;
                if (contaContabil == null)
                {
                    throw new Exception("Conta contábil de receitas de variação cambial a realizar não encontrada!");
                }
            }

            // The account to offset is the one the original entry credited with exactly
            // ValorPrincipal. If none matches, the largest credit is used instead. Max() throws
            // InvalidOperationException when the original entry has no credits at all.
            var creditoPrincipal = contaAPagar.LancamentoContabil.Partidas.Where(p => p.ValorCredito == contaAPagar.ValorPrincipal).FirstOrDefault();
            if (creditoPrincipal == null)
            {
                var maiorCredito = contaAPagar.LancamentoContabil.Partidas.Where(p => p.ValorCredito.HasValue).Select(p => p.ValorCredito.Value).Max();
                creditoPrincipal = contaAPagar.LancamentoContabil.Partidas.Where(p => p.ValorCredito == maiorCredito).FirstOrDefault();
            }
            if (creditoPrincipal == null)
            {
                throw new Exception("Crédito do valor principal não encontrado!");
            }

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.Today,
                Historico = "VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A " + contaAPagar.NomeDoFornecedor + " " + contaAPagar.NumeroDocumento,
                IdAnoAgricola = contaAPagar.IdAnoAgricola,
                IdEmpresa = contaAPagar.IdEmpresa,
                IdOrigem = contaAPagar.Id,
                NumeroDocumento = contaAPagar.NumeroDocumento,
                Origem = "Variação cambial de conta a pagar",
                Valor = valor > 0 ? valor : -valor
            };

            // Sign decides the side. A positive value debits the expense account and credits the
            // payable. A negative value swaps both sides and uses the absolute value.
            var debito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = contaContabil.Id,
                ValorCredito = valor < 0 ? -valor : (decimal?)null,
                ValorDebito = valor > 0 ? valor : (decimal?)null
            };

            lancamento.AdicionaPartida(debito);

            // The supplier id is attached to the payable-side line so that the variation lands on
            // the supplier's balance.
            var credito = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = contaAPagar.IdFornecedor,
                IdContaContabil = creditoPrincipal.IdContaContabil,
                ValorCredito = valor > 0 ? valor : (decimal?)null,
                ValorDebito = valor < 0 ? -valor : (decimal?)null
            };

            lancamento.AdicionaPartida(credito);

            return lancamento;
        }

        /// <summary>
        /// Receivable counterpart. It uses ValorDaVariacaoCambialAReceber directly, with nothing
        /// subtracted. A positive value credits the revenue account and debits the account the
        /// original entry debited with the principal. A negative value uses the expense account
        /// with both sides swapped. For example, −150 debits expenses 150 and credits the
        /// receivable 150.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeVariacaoCambialARealizar(ContaAReceber contaAReceber, Dictionary<string, ContaContabilBO> contasContabeis)
        {
            ContaContabilBO contaContabil = null;

            if (contaAReceber.ValorDaVariacaoCambialAReceber > 0)
            {
                contaContabil = contasContabeis.ContainsKey("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL") ? contasContabeis["CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"] : null;
                if (contaContabil == null)
                {
                    throw new Exception("Conta contábil de receita de variação cambial a realizar não encontrada!");
                }
            }
            else
            {
                contaContabil = contasContabeis.ContainsKey("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL") ? contasContabeis["CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"] : null;
                if (contaContabil == null)
                {
                    throw new Exception("Conta contábil de despesas de variação cambial a realizar não encontrada!");
                }
            }

            // Unlike the payable version, there is no fallback to the largest debit. The original
            // entry must hold a debit exactly equal to ValorPrincipal, or this throws.
            var debitoPrincipal = contaAReceber.LancamentoContabil.Partidas.Where(p => p.ValorDebito == contaAReceber.ValorPrincipal).FirstOrDefault();
            if (debitoPrincipal == null)
            {
                throw new Exception("Débito do valor principal não encontrado!");
            }

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.Today,
                Historico = "VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A RECEBER DE " + contaAReceber.NomeDoCliente + " " + contaAReceber.NumeroDocumento,
                IdAnoAgricola = contaAReceber.IdAnoAgricola,
                IdEmpresa = contaAReceber.IdEmpresa,
                IdOrigem = contaAReceber.Id,
                NumeroDocumento = contaAReceber.NumeroDocumento,
                Origem = "Variação cambial de conta a receber",
                Valor = contaAReceber.ValorDaVariacaoCambialAReceber > 0 ? contaAReceber.ValorDaVariacaoCambialAReceber : -contaAReceber.ValorDaVariacaoCambialAReceber
            };

            var credito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = contaContabil.Id,
                ValorCredito = contaAReceber.ValorDaVariacaoCambialAReceber > 0 ? contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null,
                ValorDebito = contaAReceber.ValorDaVariacaoCambialAReceber < 0 ? -contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null
            };

            lancamento.AdicionaPartida(credito);

            var debito = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = contaAReceber.IdCliente,
                IdContaContabil = debitoPrincipal.IdContaContabil,
                ValorCredito = contaAReceber.ValorDaVariacaoCambialAReceber < 0 ? -contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null,
                ValorDebito = contaAReceber.ValorDaVariacaoCambialAReceber > 0 ? contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null
            };

            lancamento.AdicionaPartida(debito);

            return lancamento;
        }

        /// <summary>
        /// Variant for recurring payables. The principal credit is searched in the entry attached
        /// to the DTO, not in the payable. The full ValorDaVariacaoCambial is used, with nothing
        /// already paid subtracted. The sign rules and the fallback to the largest credit match the
        /// first payable version.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeVariacaoCambialARealizar(LancamentoDeContasAPagarRecorrentesDTO lancamentoDTO, ContaAPagarBO contaAPagar, Dictionary<string, ContaContabilBO> contasContabeis)
        {
            decimal valor = contaAPagar.ValorDaVariacaoCambial;

            ContaContabilBO contaContabil = null;

            if (valor > 0)
            {
                contaContabil = contasContabeis.ContainsKey("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL") ? contasContabeis["CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"] : null;
                if (contaContabil == null)
                {
                    throw new Exception("Conta contábil de despesas de variação cambial a realizar não encontrada!");
                }
            }
            else
            {
                contaContabil = contasContabeis.ContainsKey("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL") ? contasContabeis["CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"] : null;
                if (contaContabil == null)
                {
                    throw new Exception("Conta contábil de receitas de variação cambial a realizar não encontrada!");
                }
            }

            // Same lookup as above: an exact principal match first, then the largest credit. Max()
            // throws if the DTO's entry has no credits.
            var creditoPrincipal = lancamentoDTO.LancamentoContabil.Partidas.Where(p => p.ValorCredito == contaAPagar.ValorPrincipal).FirstOrDefault();
            if (creditoPrincipal == null)
            {
                var maiorCredito = lancamentoDTO.LancamentoContabil.Partidas.Where(p => p.ValorCredito.HasValue).Select(p => p.ValorCredito.Value).Max();
                creditoPrincipal = lancamentoDTO.LancamentoContabil.Partidas.Where(p => p.ValorCredito == maiorCredito).FirstOrDefault();
            }
            if (creditoPrincipal == null)
            {
                throw new Exception("Crédito do valor principal não encontrado!");
            }

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.Today,
                Historico = "VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A " + contaAPagar.Fornecedor.Nome + " " + contaAPagar.NumeroDocumento,
                IdAnoAgricola = contaAPagar.IdAnoAgricola,
                IdEmpresa = contaAPagar.IdEmpresa,
                IdOrigem = contaAPagar.Id,
                NumeroDocumento = contaAPagar.NumeroDocumento,
                Origem = "Variação cambial de conta a pagar",
                Valor = valor > 0 ? valor : -valor
            };

            var debito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = contaContabil.Id,
                ValorCredito = valor < 0 ? -valor : (decimal?)null,
                ValorDebito = valor > 0 ? valor : (decimal?)null
            };

            lancamento.AdicionaPartida(debito);

            var credito = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = contaAPagar.IdFornecedor,
                IdContaContabil = creditoPrincipal.IdContaContabil,
                ValorCredito = valor > 0 ? valor : (decimal?)null,
                ValorDebito = valor < 0 ? -valor : (decimal?)null
            };

            lancamento.AdicionaPartida(credito);

            return lancamento;
        }

        /// <summary>
        /// Reverses part of an interest provision when a payable is settled. Each credit of the
        /// provision becomes a debit proportional to the amount written off. One credit for the
        /// full write-off then goes to the account of the provision's first debit.
        /// </summary>
        public LancamentoContabilBO CriaBaixaDeProvisaoDeJuros(CompensacaoDeContasAPagarDTO.Baixa baixa, LancamentoContabilBO provisaoABaixar, DateTime dataDaBaixa, int idEmpresa)
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = dataDaBaixa,
                Historico = String.Format("BAIXA DE JUROS PROVISIONADOS TÍTULO {0} DE {1}", baixa.IdContaAPagar, baixa.NomeDoFornecedor),
                IdAnoAgricola = baixa.IdAnoAgricola,
                IdEmpresa = idEmpresa,
                IdOrigem = baixa.IdContaAPagar,
                NumeroDocumento = baixa.NumeroDocumento,
                Origem = "BaixaDeProvisaoDeJuros",
                Valor = baixa.ValorBaixaProvisaoJuros
            };

            // Share = round(credit / provision Valor × write-off, 2). A 1,000 provision with
            // credits of 600 and 400 and a write-off of 250 gives 150 and 100. A provision Valor
            // of zero raises DivideByZeroException, and a null Valor makes the cast throw.
            foreach (var partida in provisaoABaixar.Partidas)
            {
                if (partida.ValorCredito != null)
                {
                    var debito = new LancamentoContabilBO.Partida
                    {
                        IdCentroDeCustos = partida.IdCentroDeCustos,
                        IdClienteFornecedor = partida.IdClienteFornecedor ?? 0,
                        IdContaContabil = partida.IdContaContabil,
                        IdUnidadeDeNegocios = partida.IdUnidadeDeNegocios,
                        Quantidade = partida.Quantidade,
                        ValorDebito = decimal.Round(((decimal)partida.ValorCredito / (decimal)provisaoABaixar.Valor) * baixa.ValorBaixaProvisaoJuros, 2)
                    };

                    lancamento.AdicionaPartida(debito);
                }
            }

            // Called only when at least one debit was produced, passing the header amount. Three
            // equal thirds of a 100.00 write-off round to 33.33 each, which is 99.99 in total.
            if (lancamento.Debitos.Any()) lancamento.AjustaDebitos(lancamento.Valor.Value);

            // The credit goes to the account of the first debit line of the provision. A provision
            // with no debit line cannot be reversed and throws.
            LancamentoContabilBO.Partida debitoPrincipal = provisaoABaixar.Partidas.Where(partida => partida.ValorDebito != null).FirstOrDefault();
            if (debitoPrincipal == null)
            {
                throw new Exception(String.Format("O débito contábil da provisão de juros do título {0} não foi encontrado!", baixa.IdContaAPagar));
            }

            var credito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = debitoPrincipal.IdContaContabil,
                ValorCredito = baixa.ValorBaixaProvisaoJuros
            };

            lancamento.AdicionaPartida(credito);

            return lancamento;
        }

        /// <summary>
        /// Turns an input-application sheet into one entry per company. Items are grouped by
        /// IdEmpresa. Within a company, one credit per stock account accumulates the item values,
        /// and each item adds its own debit on its cost account. For example, two items of 100 and
        /// 50 from stock account 10 give one credit of 150, two debits and a Valor of 150.
        /// </summary>
        public List<LancamentoContabilBO> Cria(FichaDeAplicacaoDeInsumosDTO ficha)
        {
            // Keyed by company id. The ContainsKey check keeps Add from ever seeing a duplicate
            // key.
            var lancamentos = new Dictionary<int, LancamentoContabilBO>();
            foreach (var item in ficha.Aplicacoes)
            {
                LancamentoContabilBO lancamentoExistente;
                if (lancamentos.ContainsKey(item.IdEmpresa))
                {
                    lancamentoExistente = lancamentos[item.IdEmpresa];
                }
                else
                {
                    // Valor starts at 0 and grows with each item of the company. The date is
                    // marked as UTC without being shifted.
                    var novoLancamento = new LancamentoContabilBO
                    {
                        DataReferencia = DateTime.SpecifyKind(ficha.DataDaAplicacao, DateTimeKind.Utc),
                        Historico = string.Format("APLICAÇÃO DE INSUMOS EM LAVOURAS CONFORME FICHA DE APLICAÇÃO NÚMERO {0}", ficha.Id),
                        IdAnoAgricola = ficha.IdAnoAgricola,
                        IdEmpresa = item.IdEmpresa,
                        IdOrigem = ficha.Id,
                        NumeroDocumento = string.Format("Ficha {0}", ficha.Id),
                        Origem = "FichaDeAplicacaoDeInsumos",
                        Valor = 0
                    };

                    lancamentoExistente = novoLancamento;

                    lancamentos.Add(item.IdEmpresa, novoLancamento);
                }

                // Reuses the credit already opened for this stock account in this company's entry.
                // A new one starts at 0 only the first time the account appears.
                var credito = lancamentoExistente.Partidas.FirstOrDefault(p => p.IdContaContabil == item.IdContaContabilEstoque && p.ValorCredito != null);
                if (credito == null)
                {
                    credito = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.IdContaContabilEstoque,
                        ValorCredito = 0
                    };

                    lancamentoExistente.AdicionaPartida(credito);
                }

                credito.ValorCredito += item.Valor;

                lancamentoExistente.Valor += item.Valor;

                // An item without a cost account throws and aborts the whole call, so none of the
                // entries built so far are returned.
                if (item.IdContaContabilCusto == null)
                {
                    throw new Exception("Para realizar esta operação é necessário definir a conta de custos no cadastro do grupo de estoque");
                }

                // Each item gets its own debit carrying its cost center, business unit and total
                // quantity. Debits are never merged, even when two items share an account.
                var debito = new LancamentoContabilBO.Partida
                {
                    IdCentroDeCustos = item.IdCentroDeCusto,
                    IdUnidadeDeNegocios = item.IdUnidadeDeNegocio,
                    IdContaContabil = item.IdContaContabilCusto.Value,
                    Quantidade = item.QuantidadeTotal,
                    ValorDebito = item.Valor
                };

                lancamentoExistente.AdicionaPartida(debito);
            }

            return lancamentos.Values.ToList();
        }

        /// <summary>
        /// Batch form of the provision write-off for one financial movement. Only payments with a
        /// non-zero ValorBaixaProvisaoJuros produce an entry. Each entry is built with the same
        /// proportional debits, AjustaDebitos step and single credit as CriaBaixaDeProvisaoDeJuros,
        /// and is dated on the movement's date.
        /// </summary>
        public List<LancamentoContabilBO> CriaBaixasDeProvisoesDeJuros(MovimentacaoFinanceiraBO movimentacaoFinanceira, IEnumerable<ContaAPagar> titulosPagos, IEnumerable<LancamentoContabilDTO> provisoes, int idAnoAgricola)
        {
            var baixas = new List<LancamentoContabilBO>();
            // ToDictionary throws ArgumentException if titulosPagos holds the same Id twice. Every
            // paid title with a write-off must be present, or the call throws.
            var dicionarioTitulosPagos = titulosPagos.ToDictionary(t => t.Id);

            foreach (var pagamento in movimentacaoFinanceira.PagamentosDeTitulos)
            {
                if (pagamento.ValorBaixaProvisaoJuros != 0)
                {
                    ContaAPagar titulo;
                    if (!dicionarioTitulosPagos.ContainsKey(pagamento.IdContaAPagar))
                    {
                        throw new Exception(string.Format("Título {0} não encontrado!", pagamento.IdContaAPagar));
                    }
                    else
                    {
                        titulo = dicionarioTitulosPagos[pagamento.IdContaAPagar];
                    }

                    // A title from a financing is matched to the provision whose IdOrigem equals
                    // the title's IdOrigem, that is, the financing's id. Any other title is
                    // matched to a "ProvisaoDeJuros" entry whose IdOrigem is the title's own Id.
                    // The first match wins.
                    var provisao = titulo.Origem == "Financiamento" ?
                        provisoes.FirstOrDefault(p => p.Origem == "Financiamento - Provisão Juros" && p.IdOrigem == titulo.IdOrigem) :
                        provisoes.FirstOrDefault(p => p.Origem == "ProvisaoDeJuros" && p.IdOrigem == titulo.Id);
                    if (provisao == null)
                    {
                        throw new Exception(string.Format("Provisão contábil dos juros do título {0} não encontrada!", titulo.Id));
                    }

                    var lancamento = new LancamentoContabilBO
                    {
                        DataReferencia = movimentacaoFinanceira.Data,
                        Historico = string.Format("BAIXA DE JUROS PROVISIONADOS TÍTULO {0} DE {1}", titulo.Id, titulo.NomeDoFornecedor),
                        IdAnoAgricola = idAnoAgricola,
                        IdEmpresa = titulo.IdEmpresa,
                        IdOrigem = titulo.Id,
                        NumeroDocumento = titulo.Id.ToString(),
                        Origem = "BaixaDeProvisaoDeJuros",
                        Valor = pagamento.ValorBaixaProvisaoJuros
                    };

                    // The entry is added to the list before its partidas. Because the list holds
                    // the reference, the partidas added below still appear in the returned entry.
                    baixas.Add(lancamento);

                    // Same split as the single version: each provision credit becomes a debit of
                    // round(credit / provision Valor × write-off, 2). For example, 300 out of a
                    // 1,200 provision with a write-off of 80 gives 20.00.
                    foreach (var credito in provisao.Partidas)
                    {
                        if (credito.ValorCredito != null)
                        {
                            var debito = new LancamentoContabilBO.Partida()
                            {
                                IdCentroDeCustos = credito.IdCentroDeCustos,
                                IdClienteFornecedor = credito.IdClienteFornecedor ?? 0,
                                IdContaContabil = credito.IdContaContabil,
                                IdUnidadeDeNegocios = credito.IdUnidadeDeNegocios,
                                Quantidade = credito.Quantidade,
                                ValorDebito = decimal.Round(((decimal)credito.ValorCredito / (decimal)provisao.Valor) * pagamento.ValorBaixaProvisaoJuros, 2)
                            };

                            lancamento.AdicionaPartida(debito);
                        }
                    }

                    if (lancamento.Debitos.Any()) lancamento.AjustaDebitos(lancamento.Valor.Value);

                    // The closing credit returns the written-off amount to the account of the
                    // provision's first debit line. Its absence throws and ends the whole batch.
                    var debitoPrincipalProvisao = provisao.Partidas.Where(partida => partida.ValorDebito != null).FirstOrDefault();
                    if (debitoPrincipalProvisao == null)
                    {
                        throw new Exception(string.Format("O débito contábil da provisão de juros do título {0} não foi encontrado!", titulo.Id));
                    }

                    var credito2 = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = debitoPrincipalProvisao.IdContaContabil,
                        ValorCredito = pagamento.ValorBaixaProvisaoJuros
                    };

                    lancamento.AdicionaPartida(credito2);
                }
            }

            return baixas;
        }
    }
}
