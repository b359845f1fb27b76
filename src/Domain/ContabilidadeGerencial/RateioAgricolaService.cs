/*
 * Spreads amounts from origin cost centres over a set of crop fields in proportion to field area,
 * returning one validated but unsaved journal entry per origin. Executa sums the listed fields'
 * area once and derives a per-area rate for each origin. contabiliza then builds an entry with a
 * credit to the origin centre and one debit per field with a nonzero share. AjustaDebitos receives
 * the entry total at the end.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Domain.service;

namespace Domain.ContabilidadeGerencial
{
    public class RateioAgricolaService : BasicService
    {
        public RateioAgricolaService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public List<LancamentoContabilBO> Executa(RateioAgricolaDTO rateioDTO)
        {
            var lancamentos = new List<LancamentoContabilBO>();

#pragma warning disable CC0022 // Should dispose object
            repositorio.CentrosDeCustos.CriaPool();
            repositorio.Lavouras.CriaPool();
#pragma warning restore CC0022 // Should dispose object

            // A missing field throws here, before any entry is built, so no partial list is
            // returned.
            var areaTotal = calculaAreaTotal(rateioDTO.IdsLavouras);

            foreach (var origem in rateioDTO.Origens)
            {
                // A total area of zero gives a rate of 0, so every field debit is zero and
                // dropped, leaving only the credit line.
                var valorUnitario = calculaValorUnitario(origem.ValorARatear, areaTotal);

                var lancamento = contabiliza(rateioDTO, origem, valorUnitario);

                //apenas valida, não salva aqui
                lancamento.Repositorio = repositorio;
                // If validation throws, the exception leaves Executa and the entries built so far
                // are discarded with the list.
                lancamento.Valida();

                lancamentos.Add(lancamento);
            }

            return lancamentos;
        }

        private decimal calculaAreaTotal(IEnumerable<int> idsLavouras)
        {
            var areaTotal = (decimal)0;

            foreach (var idLavoura in idsLavouras)
            {
                var lavoura = repositorio.Lavouras.Consulta(idLavoura);

                if (lavoura == null)
                    throw new Exception($"Lavoura {idLavoura} não encontrada!");

                areaTotal += lavoura.Area;
            }

            return areaTotal;
        }

        private double calculaValorUnitario(decimal valorTotal, decimal areaTotal)
        {
            // Division is done in decimal and then converted to double. For example, 10000 over an
            // area of 250 gives 40 per unit of area.
            return (double)(areaTotal == 0 ? 0m : valorTotal / areaTotal);
        }

        private LancamentoContabilBO contabiliza(
            RateioAgricolaDTO rateioDTO,
            RateioAgricolaDTO.Origem origem,
            double valorUnitario)
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = rateioDTO.DataReferencia,
                FaseDaCultura = rateioDTO.Fase,
                Historico = "Rateio",
                IdAnoAgricola = rateioDTO.IdAnoAgricola,
                IdEmpresa = origem.IdEmpresa,
                Origem = "RateioPorCapacidade",
                Valor = origem.ValorARatear,
            };

            //credita centroDeCusto do rateio
            var centroDeOrigem = repositorio.CentrosDeCustos.Consulta(origem.IdCentroDeCusto);

            if (centroDeOrigem == null)
                throw new Exception($"Centro de custos {origem.IdCentroDeCusto} não encontrado!");

            var partida = new LancamentoContabilBO.Partida
            {
                IdCentroDeCustos = origem.IdCentroDeCusto,
                IdUnidadeDeNegocios = centroDeOrigem.IdUnidade,
                IdContaContabil = origem.IdConta,
                ValorCredito = origem.ValorARatear
            };

            lancamento.PropertyChanged += partida.LancamentoChanged;
            lancamento.Partidas.Add(partida);

            //debita cada lavoura do rateio
            foreach (var idLavoura in rateioDTO.IdsLavouras)
            {
                // Fields are fetched again for every origin, so a field that disappears after the
                // area total was taken still throws here.
                var lavoura = repositorio.Lavouras.Consulta(idLavoura);

                if (lavoura == null)
                    throw new Exception($"Lavoura {idLavoura} não encontrada!");

                lavoura.Repositorio = repositorio;

                // The debit is the rate times the field area, rounded to two places in double. For
                // example, rate 40 and area 12.345 give 493.80.
                partida = new LancamentoContabilBO.Partida
                {
                    IdCentroDeCustos = lavoura.IdCentroDeCusto,
                    IdUnidadeDeNegocios = lavoura.CentroDeCusto.IdUnidade,
                    IdClienteFornecedor = 0,
                    IdContaContabil = origem.IdConta,
                    ValorDebito = (decimal)Math.Round(valorUnitario * (double)lavoura.Area, 2)
                };

                // Lines with a zero debit, such as a field with zero area, are neither subscribed
                // nor added.
                if (partida.ValorDebito != 0)
                {
                    lancamento.PropertyChanged += partida.LancamentoChanged;
                    lancamento.Partidas.Add(partida);
                }
            }

            // Each debit is rounded separately, so the debits may not add up exactly to the origin
            // amount. The full amount is passed once every debit line is in place.
            lancamento.AjustaDebitos(lancamento.Valor.Value);

            return lancamento;
        }
    }
}
