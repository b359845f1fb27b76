/*
 * Builds a LancamentoContabilBO for an advance. CriaLancamento fills the header from the advance
 * and its advance account, then picks one of four private builders by the advance's Tipo to add
 * debit and credit partidas. The entry under construction lives in the lancamento field: each
 * CriaLancamento call replaces it, and the builders write into it, so they work only when called
 * from there. Accounts, stock items and system parameters are read through the repository passed
 * to the constructor, and the builders throw when a required record or parameter is missing.
 */
using System;

using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;

namespace Domain.ContabilidadeGerencial
{
    public class LancamentoContabilDeAdiantamentoFactory
    {
        private readonly IRepositorio repositorio;
        private LancamentoContabilBO lancamento;

        public LancamentoContabilDeAdiantamentoFactory(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public LancamentoContabilBO CriaLancamento(entity.Adiantamento adiantamento, ContaDeAdiantamentoBO contaDeAdiantamento)
        {
            lancamento = new LancamentoContabilBO
            {
                DataReferencia = adiantamento.Data,
                Historico = adiantamento.Historico,
                IdAnoAgricola = adiantamento.IdAnoAgricola,
                IdEmpresa = contaDeAdiantamento.IdEmpresa,
                IdOrigem = adiantamento.Id,
                NumeroDocumento = adiantamento.NumeroDocumento,
                Origem = "Adiantamento",
                Valor = adiantamento.Valor,
            };
            // Matching is exact and case-sensitive. Any other Tipo, including null, returns the
            // entry with its header but no partidas.
            switch (adiantamento.Tipo)
            {
                case "Dinheiro":
                    criaPartidasDeAdiantamentoEmDinheiro(adiantamento, contaDeAdiantamento);
                    break;
                case "Combustível":
                    criaPartidasDeAdiantamentoEmCombustivel(adiantamento,contaDeAdiantamento);
                    break;
                case "Outros":
                    criaPartidasDeAdiantamentoEmOutrosRecursos(adiantamento, contaDeAdiantamento);
                    break;
                case "Baixa":
                    criaPartidasDeBaixaPorDevolucao(adiantamento, contaDeAdiantamento);
                    break;
            }
            return lancamento;
        }

        /// <summary>
        /// Debits the advance account for the full value, tagged with the holder (0 when the
        /// account has none) and the advance's business unit. It then credits the ledger account of
        /// the bank account, so debit and credit both equal Valor.
        /// </summary>
        private void criaPartidasDeAdiantamentoEmDinheiro(entity.Adiantamento adiantamento, ContaDeAdiantamentoBO contaDeAdiantamento)
        {
            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = contaDeAdiantamento.IdTitular ?? 0,
                IdUnidadeDeNegocios = adiantamento.IdUnidadeDeNegocio,
                IdContaContabil = contaDeAdiantamento.IdContaContabil,
                ValorDebito = adiantamento.Valor
            };
            lancamento.AdicionaPartida(partida);
            // IdContaCorrente must have a value, and so must the loaded account's IdContaContabil;
            // .Value on an empty nullable throws InvalidOperationException.
            var contaCorrente = repositorio.ContasCorrentes.ConsultaConta(adiantamento.IdContaCorrente.Value);
            partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = contaCorrente.IdContaContabil.Value,
                ValorCredito = adiantamento.Valor
            };
            lancamento.AdicionaPartida(partida);
        }
        
        /// <summary>
        /// Debits the full value, then credits the stock group's account at quantity times average
        /// cost, rounded to two places. Any difference from Valor is credited to a revenue account.
        /// </summary>
        private void criaPartidasDeAdiantamentoEmCombustivel(entity.Adiantamento adiantamento, ContaDeAdiantamentoBO contaDeAdiantamento)
        {
            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = contaDeAdiantamento.IdTitular ?? 0,
                IdUnidadeDeNegocios = adiantamento.IdUnidadeDeNegocio,
                IdContaContabil = contaDeAdiantamento.IdContaContabil,
                ValorDebito = adiantamento.Valor
            };
            lancamento.AdicionaPartida(partida);
            var itemDeEstoque = repositorio.ItensDeEstoque.Consulta(adiantamento.IdItemDeEstoque.Value);
            if (itemDeEstoque == null) throw new Exception("Item de estoque não encontrado!");
            itemDeEstoque.Repositorio = repositorio;
            partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = itemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorCredito = decimal.Round(adiantamento.Quantidade * adiantamento.CustoMedio, 2)
            };
            lancamento.AdicionaPartida(partida);
            // Example: Valor 500, Quantidade 100, CustoMedio 4.567 gives a stock credit of 456.70,
            // and the sobra of 43.30 goes to revenue, so credits total 500. With Valor 400 the
            // sobra is -56.70 and is credited as a negative amount.
            decimal sobra = adiantamento.Valor - decimal.Round(adiantamento.Quantidade * adiantamento.CustoMedio, 2);
            if (sobra == decimal.Zero) return;
            // A parameter value of 0 means the parameter is not configured. The unit is looked up
            // only to confirm it exists; the partida stores just the id.
            int idUnidadeDeNegocioDefault = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT");
            if (idUnidadeDeNegocioDefault == 0) throw new Exception("Unidade de negócio padrão não parametrizada!");
            var unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocioDefault);
            if (unidadeDeNegocio == null) throw new Exception("Unidade de negócio padrão não encontrada!");
            var contaContabil = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS");
            if (contaContabil == null) throw new Exception("Conta contábil para crédito da receita não encontrada!");
            partida = new LancamentoContabilBO.Partida
            {
                IdUnidadeDeNegocios = idUnidadeDeNegocioDefault,
                IdContaContabil = contaContabil.Id,
                ValorCredito = sobra
            };
            lancamento.AdicionaPartida(partida);
        }

        /// <summary>
        /// Debits the advance account for the whole value and credits each of the advance's own
        /// partidas with its Valor. The entry balances only if those values add up to the advance's
        /// Valor, which is not checked here; with no partidas, only the debit is added.
        /// </summary>
        private void criaPartidasDeAdiantamentoEmOutrosRecursos(entity.Adiantamento adiantamento, ContaDeAdiantamentoBO contaDeAdiantamento)
        {
            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = contaDeAdiantamento.IdTitular ?? 0,
                IdUnidadeDeNegocios = adiantamento.IdUnidadeDeNegocio,
                IdContaContabil = contaDeAdiantamento.IdContaContabil,
                ValorDebito = adiantamento.Valor
            };
            lancamento.AdicionaPartida(partida);
            foreach (entity.PartidaContabil partidaAdiantamento in adiantamento.Partidas)
            {
                partida = new LancamentoContabilBO.Partida
                {
                    Historico = partidaAdiantamento.Historico,
                    IdCentroDeCustos = partidaAdiantamento.IdCentroDeCusto,
                    IdClienteFornecedor = partidaAdiantamento.IdClienteFornecedor,
                    IdContaContabil = partidaAdiantamento.IdContaContabil,
                    IdLancamento = partidaAdiantamento.IdLancamento,
                    IdUnidadeDeNegocios = partidaAdiantamento.IdUnidadeDeNegocio,
                    IdVinculo = partidaAdiantamento.IdVinculo,
                    Quantidade = partidaAdiantamento.Quantidade,
                    TipoDeVinculo = partidaAdiantamento.TipoDeVinculo,
                    ValorCredito = partidaAdiantamento.Valor
                };
                lancamento.AdicionaPartida(partida);
            }
        }

        /// <summary>
        /// Works in the reverse direction: each advance partida becomes a debit, and a single
        /// credit for the full Valor goes to the counterpart account, tagged with the holder but no
        /// business unit. IdContaContabilContraPartida must have a value.
        /// </summary>
        private void criaPartidasDeBaixaPorDevolucao(entity.Adiantamento adiantamento, ContaDeAdiantamentoBO contaDeAdiantamento)
        {
            foreach (entity.PartidaContabil partidaAdiantamento in adiantamento.Partidas)
            {
                LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida
                {
                    Historico = partidaAdiantamento.Historico,
                    IdCentroDeCustos = partidaAdiantamento.IdCentroDeCusto,
                    IdClienteFornecedor = partidaAdiantamento.IdClienteFornecedor,
                    IdContaContabil = partidaAdiantamento.IdContaContabil,
                    IdLancamento = partidaAdiantamento.IdLancamento,
                    IdUnidadeDeNegocios = partidaAdiantamento.IdUnidadeDeNegocio,
                    IdVinculo = partidaAdiantamento.IdVinculo,
                    Quantidade = partidaAdiantamento.Quantidade,
                    TipoDeVinculo = partidaAdiantamento.TipoDeVinculo,
                    ValorDebito = partidaAdiantamento.Valor
                };
                lancamento.AdicionaPartida(partida);
            }
            LancamentoContabilBO.Partida partidaContraPartida = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = contaDeAdiantamento.IdTitular ?? 0,
                IdContaContabil = adiantamento.IdContaContabilContraPartida.Value,
                ValorCredito = adiantamento.Valor
            };
            lancamento.AdicionaPartida(partidaContraPartida);
        }
    }
}
