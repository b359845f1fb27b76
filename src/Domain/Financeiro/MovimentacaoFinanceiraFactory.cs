/*
 * Splits a DTO for an instalment-based financial movement into one MovimentacaoFinanceiraBO per
 * instalment. Each instalment copies the origin's document, party, account, year and status
 * fields, and takes its own due date and amount. Only Descricao and IdOperacao are computed.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Constants.VO;

namespace Domain.Financeiro
{
    public class MovimentacaoFinanceiraFactory
    {
        public List<MovimentacaoFinanceiraBO> CriaMovimentacaoParcelada(MovimentacaoFinanceiraDTO movimentacaoDeOrigem)
        {
            // Precondition: Parcelamento must be set. An empty Parcelas list is not rejected and
            // yields an empty result.
            if (movimentacaoDeOrigem.Parcelamento == null)
            {
                throw new Exception("A movimentação não é parcelada!");
            }

            var parcelas = new List<MovimentacaoFinanceiraBO>();

            foreach (var parcelaDaMovimentacao in movimentacaoDeOrigem.Parcelamento.Parcelas)
            {
                var novaParcela = new MovimentacaoFinanceiraBO
                {
                    CodigoDoTipoDeDocumento = movimentacaoDeOrigem.CodigoDoTipoDeDocumento,
                    Data = movimentacaoDeOrigem.Data,
                    DataVencimento = parcelaDaMovimentacao.Vencimento,
                    Descricao = $"{movimentacaoDeOrigem.Descricao} PARC.{parcelaDaMovimentacao.Numero}/{movimentacaoDeOrigem.Parcelamento.Parcelas.Count}",
                    IdAnoAgricola = movimentacaoDeOrigem.IdAnoAgricola,
                    IdClienteFornecedor = movimentacaoDeOrigem.IdClienteFornecedor,
                    IdContaCorrente = movimentacaoDeOrigem.IdContaCorrente,
                    IdEmpresa = movimentacaoDeOrigem.LancamentoContabil.IdEmpresa,
                    IdOperacao = movimentacaoDeOrigem.Natureza == "ENTRADA" ? OperacaoFinanceiraVO.Recebimento.Id : OperacaoFinanceiraVO.Pagamento.Id,
                    Natureza = movimentacaoDeOrigem.Natureza,
                    NomeFavorecido = movimentacaoDeOrigem.NomeFavorecido,
                    NumeroDoDocumento = movimentacaoDeOrigem.NumeroDoDocumento,
                    NumeroDoDocumentoBancario = movimentacaoDeOrigem.NumeroDoDocumentoBancario,
                    Situacao = movimentacaoDeOrigem.Situacao,
                    Valor = parcelaDaMovimentacao.Valor
                };

                parcelas.Add(novaParcela);
            }

            return parcelas;
        }
    }
}
