/*
 * Moves an advance balance from one supplier advance account to another and produces the matching
 * accounting entries. Transfere checks the origin balance at the given date. It then builds a
 * credit "Baixa" entry on the origin account and a debit "Outros" entry on the destination, both
 * sharing date, timestamp, history, agricultural year and user. Contabiliza turns such a pair into
 * two balanced accounting entries, routing the offset through a loan contract account when one
 * applies.
 */
using System;
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;
using Infra.TypeExtension;

namespace Domain.Financeiro
{
    public class TransferenciaDeAdiantamentoAFornecedorBO : BasicBO
    {
        private readonly ContaDeAdiantamentoBO contaDeOrigem;
        private readonly ContaDeAdiantamentoBO contaDeDestino;
        private readonly DateTime data;
        private readonly decimal valor;

        public TransferenciaDeAdiantamentoAFornecedorBO(ContaDeAdiantamentoBO contaDeOrigem, ContaDeAdiantamentoBO contaDeDestino, DateTime data, decimal valor)
        {
            this.contaDeOrigem = contaDeOrigem;
            this.contaDeDestino = contaDeDestino;
            this.data = data;
            this.valor = valor;
            // The repository comes from the origin account, so that account must be non-null and
            // carry one. All later lookups in both methods go through it.
            this.repositorio = contaDeOrigem.Repositorio;
        }

        public List<AdiantamentoAFornecedorBO> Transfere()
        {
            // Only a balance strictly below the amount fails: with 500 available, transferring 500
            // passes and transferring 600 throws.
            if (repositorio.ContasDeAdiantamento.ConsultaSaldo(contaDeOrigem.Id, data) < valor)
                throw new Exception("Saldo insuficiente!");

            var lstAdiantamento = new List<AdiantamentoAFornecedorBO>();

            var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(data);
            if (anoAgricola == null)
                throw new Exception("Ano não cadastrado!");
            anoAgricola.Repositorio = repositorio;

            // The history names both suppliers, is cut to 150 characters and then upper-cased. The
            // destination entry reuses this text and the same DataEHora.
            var baixaDeAdiantamento = new AdiantamentoAFornecedorBO()
            {
                Data = data,
                DataEHora = DateTime.Now,
                Historico = ("TRANSFERÊNCIA DE ADIANTAMENTO DE " + this.contaDeOrigem.Fornecedor.Nome + " PARA " + this.contaDeDestino.Fornecedor.Nome).Truncate(150).ToUpper(),
                IdAnoAgricola = anoAgricola.Id,
                IdContaDeAdiantamento = contaDeOrigem.Id,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Natureza = "CREDITO",
                Repositorio = repositorio,
                Tipo = "Baixa",
                Valor = valor,
                ValorCredito = valor
            };

            lstAdiantamento.Add(baixaDeAdiantamento);

            var novoAdiantamento = new AdiantamentoAFornecedorBO()
            {
                Data = baixaDeAdiantamento.Data,
                DataEHora = baixaDeAdiantamento.DataEHora,
                Historico = baixaDeAdiantamento.Historico,
                IdAnoAgricola = baixaDeAdiantamento.IdAnoAgricola,
                IdContaDeAdiantamento = contaDeDestino.Id,
                IdUsuario = baixaDeAdiantamento.IdUsuario,
                Natureza = "DEBITO",
                Repositorio = repositorio,
                Tipo = "Outros",
                Valor = valor,
                ValorDebito = valor
            };

            lstAdiantamento.Add(novoAdiantamento);

            // The entries are only built, not saved. They are returned with the origin write-off
            // first and the destination entry second.
            return lstAdiantamento;
        }

        /// <summary>
        /// Expects the pair produced by Transfere. It reads Id, NumeroDocumento and
        /// ContaDeAdiantamento from both entries, so ContaDeAdiantamento must be set on each.
        /// </summary>
        public List<LancamentoContabilBO> Contabiliza(AdiantamentoAFornecedorBO baixa, AdiantamentoAFornecedorBO adiantamentoDestino)
        {
            var lstLancamentos = new List<LancamentoContabilBO>();

            // A loan contract is looked up only when the two accounts belong to different
            // companies. Within a single company, contrato stays null.
            ContratoDeMutuoBO contrato = contaDeOrigem.IdEmpresa == contaDeDestino.IdEmpresa ? null : repositorio.ContratosDeMutuo.ConsultaContrato(contaDeOrigem.IdEmpresa, contaDeDestino.IdEmpresa);
            if (contrato != null)
                contrato.Repositorio = repositorio;

            // The parameterized transfer account is required even when an active contract will be
            // used instead, because this check runs unconditionally.
            ContaContabilBO contaDeTransferencias = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS");
            if (contaDeTransferencias == null) throw new Exception("Conta contábil de transferências não encontrada!");

            var saida = new LancamentoContabilBO()
            {
                DataReferencia = baixa.Data,
                Historico = baixa.Historico,
                IdAnoAgricola = baixa.IdAnoAgricola,
                IdEmpresa = baixa.ContaDeAdiantamento.IdEmpresa,
                IdOrigem = baixa.Id,
                NumeroDocumento = baixa.NumeroDocumento,
                Origem = "Adiantamento",
                Repositorio = repositorio,
                Valor = baixa.Valor
            };

            // Without a contract, or with an inactive one, both entries offset through the
            // transfer account. With an active contract, the outgoing side uses the cedente
            // account and the incoming side uses the favorecido account.
            var debitoParaMutuoCliente = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = (contrato == null || !contrato.Ativo) ? contaDeTransferencias.Id : contrato.IdContaContabilCedente,
                ValorDebito = baixa.Valor
            };

            saida.AdicionaPartida(debitoParaMutuoCliente);

            // Crediting the origin advance account for its holder, together with the debit above,
            // balances the outgoing entry at baixa.Valor.
            var creditoParaDebitoDoFornecedor = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = baixa.ContaDeAdiantamento.IdTitular,
                IdContaContabil = baixa.ContaDeAdiantamento.IdContaContabil,
                ValorCredito = baixa.Valor
            };

            saida.AdicionaPartida(creditoParaDebitoDoFornecedor);

            lstLancamentos.Add(saida);

            var entrada = new LancamentoContabilBO()
            {
                DataReferencia = adiantamentoDestino.Data,
                Historico = adiantamentoDestino.Historico,
                IdAnoAgricola = adiantamentoDestino.IdAnoAgricola,
                IdEmpresa = adiantamentoDestino.ContaDeAdiantamento.IdEmpresa,
                IdOrigem = adiantamentoDestino.Id,
                NumeroDocumento = adiantamentoDestino.NumeroDocumento,
                Origem = "Adiantamento",
                Repositorio = repositorio,
                Valor = adiantamentoDestino.Valor
            };

            // The incoming entry mirrors the outgoing one: the destination advance account is
            // debited and the offset account is credited for the same amount.
            var debitoParaFornecedor = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = adiantamentoDestino.ContaDeAdiantamento.IdTitular,
                IdContaContabil = adiantamentoDestino.ContaDeAdiantamento.IdContaContabil,
                ValorDebito = adiantamentoDestino.Valor
            };

            entrada.AdicionaPartida(debitoParaFornecedor);

            var creditoParaMutuoFornecedor = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = (contrato == null || !contrato.Ativo) ? contaDeTransferencias.Id : contrato.IdContaContabilFavorecido,
                ValorCredito = adiantamentoDestino.Valor
            };

            entrada.AdicionaPartida(creditoParaMutuoFornecedor);

            lstLancamentos.Add(entrada);

            return lstLancamentos;
        }
    }
}
