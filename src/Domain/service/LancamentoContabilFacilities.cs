/*
 * Consolidates, rescales and sums the debit and credit partidas of accounting entries.
 * ConsolidaPartidas merges partidas that share a side and the same account, cost centre, business
 * unit and client/supplier, then lists debits before credits. RecalculaPartidas splits an entry's
 * partidas by side and hands each list to RecalculaDebitos or RecalculaCreditos. Those methods
 * rescale amounts in place so each side sums exactly to the entry's Valor. ConsolidaLancamentos
 * builds one entry from several, taking header fields from the first and summing Valor.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.service
{
    public class LancamentoContabilFacilities
    {
        public void ConsolidaPartidas(
            BindingList<global::DataTransfer.DTO.LancamentoContabilDTO.Partida> partidasConsolidadas,
            IEnumerable<global::DataTransfer.DTO.LancamentoContabilDTO.Partida> partidas)
        {
            /* Consolidando os partidas */
            foreach (var partida in partidas)
            {
                // Two partidas match when they are on the same side, meaning both have no debit or
                // both have no credit, and all four ids are equal.
                var partidaConsolidada =
                    partidasConsolidadas.Where(p =>
                        (p.ValorDebito == null && partida.ValorDebito == null ||
                        p.ValorCredito == null && partida.ValorCredito == null) &&
                        p.IdContaContabil == partida.IdContaContabil &&
                        p.IdCentroDeCustos == partida.IdCentroDeCustos &&
                        p.IdUnidadeDeNegocios == partida.IdUnidadeDeNegocios &&
                        p.IdClienteFornecedor == partida.IdClienteFornecedor).FirstOrDefault();

                if (partidaConsolidada == null)
                {
                    // A partida with no match is added as a copy, so later sums change the copy
                    // and not the caller's partida.
                    partidaConsolidada = partida.Clona();
                    // The copy keeps neither the source's Id nor its TimeStamp.
                    partidaConsolidada.Id = default(int);
                    partidaConsolidada.TimeStamp = null;
                    partidasConsolidadas.Add(partidaConsolidada);
                }
                else
                {
                    // A match adds the new amount on the existing side. For example, debits of 10
                    // and 15 on the same account become one debit of 25.
                    if (partidaConsolidada.ValorDebito != null)
                        partidaConsolidada.ValorDebito = partidaConsolidada.ValorDebito + partida.ValorDebito;
                    else
                        partidaConsolidada.ValorCredito = partidaConsolidada.ValorCredito + partida.ValorCredito;
                }
            }

            /* Reordenando os partidas para evitar que as contas de crédito comece a lista
             * já tendo as de débito como parâmetro
             */
            var partidasDebito = partidasConsolidadas.Where(partida => partida.ValorDebito != null).ToList();
            var partidasCredito = partidasConsolidadas.Where(partida => partida.ValorCredito != null).ToList();

            // The list is cleared and refilled in place, so the caller's BindingList instance ends
            // up holding the new order.
            partidasConsolidadas.Clear();
            foreach (var partida in partidasDebito)
                partidasConsolidadas.Add(partida);

            foreach (var partida in partidasCredito)
                partidasConsolidadas.Add(partida);
        }

        public void RecalculaPartidas(LancamentoContabilDTO lancamento)
        {
            // An entry without partidas is left unchanged.
            if (lancamento.Partidas == null)
                return;

            var debitos = lancamento.Partidas.Where(p => p.ValorDebito != null).ToList();
            var creditos = lancamento.Partidas.Where(p => p.ValorCredito != null).ToList();

            // Each side is scaled on its own to the same Valor, which keeps the entry balanced.
            RecalculaDebitos(debitos, lancamento.Valor.Value);
            RecalculaCreditos(creditos, lancamento.Valor.Value);
        }

        public void RecalculaDebitos(List<global::DataTransfer.DTO.LancamentoContabilDTO.Partida> debitos, decimal valorDeReferencia)
        {
            if (!debitos.Any())
                return;

            // With a zero reference the amounts are left as they are.
            if (valorDeReferencia == decimal.Zero)
                return;

            var totalDebitos = debitos.Select(p => p.ValorDebito.Value).Sum();

            foreach (var partida in debitos)
            {
                // Each debit keeps its share of the total. For example, debits of 30 and 70 with a
                // reference of 50 become 15 and 35. When all debits are zero, every debit stays
                // zero.
                partida.ValorDebito = totalDebitos == decimal.Zero ? decimal.Zero : Math.Round(partida.ValorDebito.Value / totalDebitos * valorDeReferencia, 2);
            }

            totalDebitos = debitos.Select(p => p.ValorDebito.Value).Sum();
            // Rounding can leave a remainder. For example, three debits of 1 with a reference of
            // 100 become 33.33 each, which sums to 99.99.
            var diferenca = valorDeReferencia - totalDebitos;

            if (diferenca == decimal.Zero)
                return;

            var ultimaPartida = debitos.Last();
            // The remainder goes to the last debit (33.34 in that example), so the side sums
            // exactly to the reference.
            ultimaPartida.ValorDebito += diferenca;
        }

        /// <summary>
        /// Mirrors RecalculaDebitos for the credit side, with the same zero checks, proportional
        /// rounding and remainder handling.
        /// </summary>
        public void RecalculaCreditos(List<global::DataTransfer.DTO.LancamentoContabilDTO.Partida> creditos, decimal valorDeReferencia)
        {
            if (!creditos.Any())
                return;

            if (valorDeReferencia == decimal.Zero)
                return;

            var totalCreditos = creditos.Select(p => p.ValorCredito.Value).Sum();

            foreach (var partida in creditos)
            {
                partida.ValorCredito = totalCreditos == decimal.Zero ? decimal.Zero : Math.Round(partida.ValorCredito.Value / totalCreditos * valorDeReferencia, 2);
            }

            totalCreditos = creditos.Select(p => p.ValorCredito.Value).Sum();
            var diferenca = valorDeReferencia - totalCreditos;

            if (diferenca == decimal.Zero)
                return;

            var ultimaPartida = creditos.Last();
            ultimaPartida.ValorCredito += diferenca;
        }

        public List<global::DataTransfer.DTO.LancamentoContabilDTO.Partida> ClonaPartidas(List<global::DataTransfer.DTO.LancamentoContabilDTO.Partida> partidas)
        {
            var clonedPartidas = new List<global::DataTransfer.DTO.LancamentoContabilDTO.Partida>();

            // The result is a new list holding the Clona result of each partida, in the same
            // order.
            foreach (var partida in partidas)
                clonedPartidas.Add(partida.Clona());

            return clonedPartidas;
        }

        public decimal ValorDespesasAReembolsar(Domain.ContabilidadeGerencial.ContaContabilBO contaDeDespesasAReembolsar, BindingList<global::DataTransfer.DTO.LancamentoContabilDTO.Partida> partidas)
        {
            if (contaDeDespesasAReembolsar == null)
                return decimal.Zero;

            if (partidas == null)
                return decimal.Zero;

            // Sums only the debit amounts posted to the given account; credits on that account are
            // ignored.
            return partidas
                .Where(p => p.ValorDebito.HasValue && p.IdContaContabil == contaDeDespesasAReembolsar.Id)
                .Select(p => p.ValorDebito.Value).Sum();
        }

        public Domain.ContabilidadeGerencial.LancamentoContabilBO ConsolidaLancamentos(List<Domain.ContabilidadeGerencial.LancamentoContabilBO> lancamentos)
        {
            // A null or empty list gives null instead of an empty entry.
            if (lancamentos == null || !lancamentos.Any())
                return null;

            // Header fields come from the first entry only; differing headers in later entries are
            // not checked.
            var primeiro = lancamentos.First();
            var retorno = new Domain.ContabilidadeGerencial.LancamentoContabilBO
            {
                DataReferencia = primeiro.DataReferencia,
                Historico = primeiro.Historico,
                IdAnoAgricola = primeiro.IdAnoAgricola,
                IdEmpresa = primeiro.IdEmpresa,
                IdOrigem = primeiro.IdOrigem,
                IsPrevisao = primeiro.IsPrevisao,
                IsTransferenciaDeSaldo = primeiro.IsTransferenciaDeSaldo,
                NumeroDocumento = primeiro.NumeroDocumento,
                Origem = primeiro.Origem,
                QuantidadeTotal = primeiro.QuantidadeTotal,
                Repositorio = primeiro.Repositorio,
                Valor = 0
            };

            foreach (var lancamento in lancamentos)
            {
                // Valor starts at 0 and grows by each entry's Valor, and every entry's partidas
                // are appended before the single consolidation below.
                retorno.Valor += lancamento.Valor;
                retorno.AdicionaPartidas(lancamento.Partidas);
            }

            retorno.ConsolidaPartidas();
            return retorno;
        }
    }
}
