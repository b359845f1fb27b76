/*
 * Turns a payables entry into one ContaAPagarBO per installment or per recurrence, copying the
 * shared header fields onto each one and filling in the amounts item by item. Both overloads
 * follow the same path: build the object from the entry, then set the amounts either directly in
 * local currency or through a foreign-currency document created on the new object. Nothing is
 * persisted here. The caller gets the list in the same order as the input items, and an empty
 * input collection yields an empty list.
 */
using DataTransfer.DTO;
using System;
using System.Collections.Generic;

namespace Domain.Financeiro
{
    public class ContaAPagarBuilder
    {
        /// <summary>
        /// Each installment keeps its own barcode, due date and amounts, while everything else
        /// comes from the entry. Tipo is always fixed to "Titulo".
        /// </summary>
        public List<ContaAPagarBO> CriaContasAPagar(LancamentoDeContasAPagarDTO lancamento)
        {
            var list = new List<ContaAPagarBO>();

            foreach (var parcela in lancamento.Parcelas)
            {
                // NumeroParcela joins the installment's own number with the total count, so
                // installment 2 of 3 gives "2/3". DataFluxoDeCaixa starts out equal to the due
                // date.
                var contaAPagar = new ContaAPagarBO()
                {
                    CodigoDeBarras = parcela.CodigoDeBarras,
                    DataEmissao = lancamento.DataEmissao,
                    DataFluxoDeCaixa = parcela.DataVencimento,
                    DataVencimento = parcela.DataVencimento,
                    FormaDeCobranca = lancamento.FormaDeCobranca,
                    IdAnoAgricola = lancamento.IdAnoAgricola,
                    IdEmpresa = lancamento.IdEmpresa,
                    IdFornecedor = lancamento.IdFornecedor,
                    IdMoeda = lancamento.IdMoeda,
                    IdUnidadeDeNegocio = lancamento.IdUnidadeDeNegocio,
                    NumeroDocumento = lancamento.NumeroDocumento,
                    NumeroDoPedido = lancamento.NumeroDoPedido,
                    NumeroParcela = string.Format("{0}/{1}", parcela.Numero, lancamento.Parcelas.Count),
                    Observacoes = lancamento.Observacoes,
                    Origem = lancamento.Origem,
                    Tag1 = lancamento.Tag1,
                    Tag2 = lancamento.Tag2,
                    Tipo = "Titulo"
                };

                if (lancamento.DocumentoEmMoedaEstrangeira == null)
                {
                    // In local currency, Valor is principal plus provisioned interest, so 100 + 5
                    // gives 105.
                    contaAPagar.ValorPrincipal = parcela.ValorPrincipal;
                    contaAPagar.ValorDosJurosProvisionados = parcela.ValorDosJurosProvisionados;
                    contaAPagar.Valor = contaAPagar.ValorPrincipal + contaAPagar.ValorDosJurosProvisionados;
                }
                else
                {
                    // CriaDocumentoEmMoedaEstrangeira must run first, because the next lines read
                    // their amounts from the DocumentoEmMoedaEstrangeira it sets up on this
                    // object.
                    contaAPagar.CriaDocumentoEmMoedaEstrangeira(lancamento.DocumentoEmMoedaEstrangeira, parcela.ValorPrincipal, parcela.ValorDosJurosProvisionados);
                    contaAPagar.ValorPrincipal  = contaAPagar.DocumentoEmMoedaEstrangeira.ValorPrincipalAoCambioInicial;
                    contaAPagar.ValorDosJurosProvisionados = contaAPagar.DocumentoEmMoedaEstrangeira.ValorDosJurosAoCambioInicial;
                    // Valor is taken from the total at the final rate rather than summed from the
                    // two initial-rate amounts above, so it need not equal their sum.
                    contaAPagar.Valor = contaAPagar.DocumentoEmMoedaEstrangeira.ValorTotalAoCambioFinal;
                    contaAPagar.ValorDaVariacaoCambial = contaAPagar.DocumentoEmMoedaEstrangeira.ValorDaVariacaoCambialTotal;

                }
                
                list.Add(contaAPagar);
            }

            return list;
        }

        /// <summary>
        /// In the recurring variant, every recurrence receives the same principal and interest from
        /// the entry. Issue date, due date, agricultural year and installment label come from each
        /// recurrence. Tipo and the document type code are copied from the entry instead of being
        /// fixed.
        /// </summary>
        public List<ContaAPagarBO> CriaContasAPagar(LancamentoDeContasAPagarRecorrentesDTO lancamento)
        {
            var list = new List<ContaAPagarBO>();

            foreach (var recorrencia in lancamento.Recorrencias)
            {
                var contaAPagar = new ContaAPagarBO()
                {
                    
                    CodigoDoTipoDeDocumento = lancamento.CodigoDoTipoDeDocumento,
                    DataEmissao = recorrencia.DataEmissao,
                    DataFluxoDeCaixa = recorrencia.DataVencimento,
                    DataVencimento = recorrencia.DataVencimento,
                    FormaDeCobranca = lancamento.FormaDeCobranca,
                    IdAnoAgricola = recorrencia.IdAnoAgricola,
                    IdEmpresa = lancamento.IdEmpresa,
                    IdFornecedor = lancamento.IdFornecedor,
                    IdMoeda = lancamento.IdMoeda,
                    IdUnidadeDeNegocio = lancamento.IdUnidadeDeNegocio,
                    NumeroDocumento = lancamento.NumeroDocumento,
                    NumeroDoPedido = lancamento.NumeroDoPedido,
                    NumeroParcela = recorrencia.NumeroParcela,
                    Observacoes = lancamento.Observacoes,
                    Origem = lancamento.Origem,
                    Tag1 = lancamento.Tag1,
                    Tag2 = lancamento.Tag2,
                    Tipo = lancamento.Tipo
                };

                if (lancamento.DocumentoEmMoedaEstrangeira == null)
                {
                    contaAPagar.ValorPrincipal = lancamento.ValorPrincipal;
                    contaAPagar.ValorDosJurosProvisionados = lancamento.ValorDosJurosProvisionados;
                    contaAPagar.Valor = lancamento.ValorPrincipal + lancamento.ValorDosJurosProvisionados;
                }
                else
                {
                    // The same order rule applies here: the foreign-currency document is created
                    // from the entry's amounts before its converted values are read.
                    contaAPagar.CriaDocumentoEmMoedaEstrangeira(lancamento.DocumentoEmMoedaEstrangeira, lancamento.ValorPrincipal, lancamento.ValorDosJurosProvisionados);
                    contaAPagar.ValorPrincipal = contaAPagar.DocumentoEmMoedaEstrangeira.ValorPrincipalAoCambioInicial;
                    contaAPagar.ValorDosJurosProvisionados = contaAPagar.DocumentoEmMoedaEstrangeira.ValorDosJurosAoCambioInicial;
                    contaAPagar.Valor = contaAPagar.DocumentoEmMoedaEstrangeira.ValorTotalAoCambioFinal;
                    contaAPagar.ValorDaVariacaoCambial = contaAPagar.DocumentoEmMoedaEstrangeira.ValorDaVariacaoCambialTotal;
                }

                list.Add(contaAPagar);
            }

            return list;
        }
    }
}
