/*
 * Allocates origin amounts across destination cost centres by capacity, production or explicit
 * percentage, returning one validated but unsaved journal entry per origin. Executa loads the
 * destinations once and checks that each requested id was found and that the total for the chosen
 * method is nonzero. contabiliza then credits the origin centre and debits each destination with a
 * nonzero share. When no agricultural year is given, the first origin resolves one from the
 * reference date and writes its id back into the command, so later origins reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.interfaces;
using Domain.service;

namespace Domain.ContabilidadeGerencial
{
    public class RateioPorCentroDeCustoService : BasicService
    {
        public RateioPorCentroDeCustoService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public List<LancamentoContabilBO> Executa(RateioPorCentroDeCustoDTO comando)
        {
            var lancamentos = new List<LancamentoContabilBO>();

#pragma warning disable CC0022 // Should dispose object
            repositorio.CentrosDeCustos.CriaPool();
#pragma warning restore CC0022 // Should dispose object

            var destinos = repositorio.CentrosDeCustos.Lista(comando.IdsCentrosDeCustosDeDestino);

            //erro se não encontrar todos os ids de destino
            if (destinos.Count != comando.IdsCentrosDeCustosDeDestino.Count)
                throw new Exception("Um ou mais centros de custos de destino não foram encontrados!");

            // Both totals are always computed. Only the one for the chosen method is checked.
            var capacidadeTotal = calculaCapacidadeTotal(destinos);

            //erro se for rateio por capacidade e a capacidade for zero
            if (comando.Metodo == "Capacidade" && capacidadeTotal == 0)
                throw new Exception("Não foi possível calcular a capacidade total!");

            var producaoTotal = calculaProducaoTotal(destinos);

            //erro se for rateio por producao e a producao for zero
            if (comando.Metodo == "Produção" && producaoTotal == 0)
                throw new Exception("Não foi possível calcular a produção total!");

            //contabiliza cada origem
            foreach (var origem in comando.Origens)
            {
                var lancamento = contabiliza(comando, origem, destinos, capacidadeTotal, producaoTotal);

                //apenas valida, não salva aqui
                lancamento.Repositorio = repositorio;
                lancamento.Valida();

                lancamentos.Add(lancamento);
            }

            return lancamentos;
        }

        private decimal calculaCapacidadeTotal(IEnumerable<CentroDeCustoBO> destinos)
        {
            // Destinations without a value are skipped. Any exception during the sum returns 0,
            // which counts as an error only when the capacity method is chosen.
            try { return destinos.Where(d => d.Capacidade.HasValue).Sum(d => d.Capacidade.Value); }
            catch (Exception) { return 0; }
        }

        private decimal calculaProducaoTotal(IEnumerable<CentroDeCustoBO> destinos)
        {
            try { return destinos.Where(d => d.QuantidadeProduzida.HasValue).Sum(d => d.QuantidadeProduzida.Value); }
            catch (Exception) { return 0; }
        }

        private LancamentoContabilBO contabiliza(
            RateioPorCentroDeCustoDTO comando,
            RateioPorCentroDeCustoDTO.Origem origem,
            IEnumerable<CentroDeCustoBO> destinos,
            decimal capacidadeTotal,
            decimal producaoTotal)
        {
            //determina ano agricola
            if (comando.IdAnoAgricola == 0)
            {
                // This runs only for the first origin, because the id written back into the
                // command below makes later calls skip it.
                var anoAgricola = repositorio.AnosAgricolas.ConsultaOuCriaAno(comando.DataReferencia);

                if (anoAgricola.Id == 0)
                {
                    // A new year is committed at once, before the entries are built, and its cache
                    // is cleared. The commit stays even if a later validation throws.
                    repositorio.AnosAgricolas.SalvaAno(anoAgricola);
                    repositorio.SubmitChanges();
                    repositorio.AnosAgricolas.LimpaCache();
                }

                comando.IdAnoAgricola = anoAgricola.Id;
            }

            //registra lancamento
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = comando.DataReferencia,
                Historico = "Rateio",
                IdAnoAgricola = comando.IdAnoAgricola,
                IdEmpresa = origem.IdEmpresa,
                Origem = "Rateio",
                Valor = origem.ValorARatear
            };

            //credita centro de custos do rateio
            var centroDeOrigem = repositorio.CentrosDeCustos.Consulta(origem.IdCentroDeCusto);

            if (centroDeOrigem == null)
                throw new Exception($"Centro de custos {origem.IdCentroDeCusto} não encontrado!");

            var partida = new LancamentoContabilBO.Partida
            {
                IdCentroDeCustos = origem.IdCentroDeCusto,
                IdContaContabil = origem.IdConta,
                IdUnidadeDeNegocios = centroDeOrigem.IdUnidade,
                ValorCredito = origem.ValorARatear
            };

            // AdicionaPartida adds the line to the entry. The agricultural service does the same
            // job by subscribing and adding by hand.
            lancamento.AdicionaPartida(partida);

            //debita cada centro de custos do rateio
            foreach (var centroDeDestino in destinos)
            {
                partida = new LancamentoContabilBO.Partida
                {
                    IdCentroDeCustos = centroDeDestino.Id,
                    IdContaContabil = origem.IdConta,
                    IdUnidadeDeNegocios = centroDeDestino.IdUnidade
                };

                decimal proporcao;

#pragma warning disable CC0091 // Use static method
                // Method names are matched exactly, including the accent in "Produção".
                switch (comando.Metodo)
                {
                    case "Capacidade":
                        // continue skips the destination entirely, so no zero-value debit line is
                        // added.
                        if (!centroDeDestino.Capacidade.HasValue ||
                            centroDeDestino.Capacidade.Value == 0)
                            continue;

                        // For example, amount 1000 with total capacity 400 gives 2.5 per unit, and
                        // a destination capacity of 150 gives 375.00.
                        proporcao = origem.ValorARatear / capacidadeTotal;
                        partida.ValorDebito = decimal.Round(proporcao * centroDeDestino.Capacidade.Value, 2);
                        break;

                    case "Produção":
                        if (!centroDeDestino.QuantidadeProduzida.HasValue ||
                            centroDeDestino.QuantidadeProduzida.Value == 0)
                            continue;

                        proporcao = origem.ValorARatear / producaoTotal;
                        partida.ValorDebito = decimal.Round(proporcao * centroDeDestino.QuantidadeProduzida.Value, 2);
                        break;

                    case "Percentagem":
                        // An id missing from the percentage map counts as 0 and is skipped. For
                        // example, 25 percent of 1000 gives 250.00. The percentages are not
                        // checked to sum to 100 here.
                        var percentagem = comando.Percentagens.ContainsKey(centroDeDestino.Id) ? comando.Percentagens[centroDeDestino.Id] : 0;
                        if (percentagem == 0)
                            continue;

                        partida.ValorDebito = Math.Round(origem.ValorARatear * percentagem / 100, 2);
                        break;
                }
#pragma warning restore CC0091 // Use static method

                lancamento.AdicionaPartida(partida);
            }

            // Each debit is rounded separately, so the full origin amount is passed only after
            // every debit line has been added.
            lancamento.AjustaDebitos(lancamento.Valor.Value);

            return lancamento;
        }
    }
}
