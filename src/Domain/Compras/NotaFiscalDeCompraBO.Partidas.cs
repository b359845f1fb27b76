/*
 * Builds the ledger entries (Partida) for a purchase invoice. Debit-side helpers spread item
 * values or invoice totals over accounts, and credit-side helpers post the counterpart to the
 * supplier or a parametrized account. Accounts come from system parameters looked up by key, from
 * the item's stock group, or from RegraDeContabilizacaoDORNEVO. Most helpers throw when the
 * account they need is missing; the ICMS and IPI helpers return an empty list instead. The bonus
 * and discount helpers also write an account code back into system parameters. The fleet retention
 * helper reads the first debit of a lancamento that the caller must already have filled.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Vendas;
using Infra;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using static Domain.ContabilidadeGerencial.LancamentoContabilBO;

namespace Domain.Compras
{
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
		/// <summary>
		/// Produces one debit per item, each tied back to its item through TipoDeVinculo and
		/// IdVinculo. It throws as soon as any item lacks a stock item or no account can be
		/// resolved.
		/// </summary>
		private List<Partida> ContabilizaFatAntecipado()
		{
			List<Partida> debitos = new List<Partida>();

			foreach (var item in this.Itens)
			{
				if (!item.IdItem.HasValue)
				{
					throw new Exception("Item de estoque não informado para " + item.Especificacoes);
				}

				// The stock group's own receivable account takes precedence, and the parametrized
				// account is only the fallback, so items from different groups may land on
				// different accounts.
				ContaContabilBO conta = item.ItemDeEstoque.GrupoDeEstoque.ContaDeMercadoriasAReceber ?? base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_FATURAMENTO_ANTECIPADO");

				if (conta == null)
				{
					throw new Exception("Conta contábil de mercadorias a receber por faturamento antecipado não encontrada!");
				}

				
				// The unit is loaded only when the item carries an IdUnidade.
				UnidadeDeMedidaBO unidadeDeVenda = item.IdUnidade == null ? null : item.UnidadeDeMedida;

				// With a zero quantity both the quantity and the unit become empty, so the history
				// starts with spaces. For example, a zero quantity of "parafuso" gives "  DE
				// parafuso", which becomes "DE PARAFUSO" after Trim and ToUpper.
				string quantidadeEmString = (item.Quantidade == 0 ? string.Empty : item.Quantidade.ToString("#,###.####"));
				string abreviaturaDaUnidade = (item.Quantidade == 0 || unidadeDeVenda == null ? string.Empty : unidadeDeVenda.Abreviatura);

                Partida debito = new Partida
                {
                    IdContaContabil = conta.Id,
                    IdClienteFornecedor = IdFornecedor,
                    ValorDebito = item.ValorLiquido,
                    TipoDeVinculo = "Item NF Fornecedor",
                    IdVinculo = item.Id,
                    Historico = string.Concat(quantidadeEmString, " ", abreviaturaDaUnidade, " DE ", item.Especificacoes).Truncate(100).Trim().ToUpper().Replace("\n", " ")
				};

				debitos.Add(debito);
			}

			return debitos;
		}

		/// <summary>
		/// Creates a single debit for the reimbursable part of all items. For example, an item
		/// worth 100 with 20 non-reimbursable contributes 80.
		/// </summary>
		private Partida ContabilizaDespesasReembolsaveis()
		{
			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

			if (conta == null)
			{
				throw new Exception("Conta de despesas a reembolsar não parametrizada!");
			}

			return new Partida
			{
				IdContaContabil = conta.Id,
				ValorDebito = Itens.Sum(item => item.ValorLiquido - item.ValorNaoReembolsavel),
				Historico = "DESPESA A REEMBOLSAR"
			};
		}

		/// <summary>
		/// Debits the rule's debit account with the pre-discount amount. For example, a net value
		/// of 90 plus a discount of 10 gives 100.
		/// </summary>
		private Partida ContabilizaCompraGestaoDeFrotas()
        {
            if (!RegraDeContabilizacaoDORNEVO.IdContaDebito.HasValue)
            {
                throw new Exception("Conta de débito não parametrizada!");
            }

            ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaConta(RegraDeContabilizacaoDORNEVO.IdContaDebito.Value);

            Partida debito = new Partida
            {
                IdContaContabil = RegraDeContabilizacaoDORNEVO.IdContaDebito.Value,
                IdCentroDeCustos = conta.ExigeCentroDeCustos ? RegraDeContabilizacaoDORNEVO.IdCentroDeCustos : null,
                IdUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios ? RegraDeContabilizacaoDORNEVO.IdUnidadeDeNegocio : null,
                ValorDebito = this.Itens.Sum(item => item.ValorLiquido + item.ValorDesconto)
            };

            return debito;
		}

		/// <summary>
		/// Follows ContabilizaCompraGestaoDeFrotas, but subtracts the non-reimbursable value. For
		/// example, a net value of 90, a discount of 10 and 30 non-reimbursable give 70.
		/// </summary>
		private Partida ContabilizaDespesasReembolsaveisGestaoDeFrotas()
		{
			if (!RegraDeContabilizacaoDORNEVO.IdContaDebito.HasValue)
			{
				throw new Exception("Conta de débito não parametrizada!");
			}

			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaConta(RegraDeContabilizacaoDORNEVO.IdContaDebito.Value);

			Partida debito = new Partida
			{
				IdContaContabil = RegraDeContabilizacaoDORNEVO.IdContaDebito.Value,
				IdCentroDeCustos = conta.ExigeCentroDeCustos ? RegraDeContabilizacaoDORNEVO.IdCentroDeCustos : null,
				IdUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios ? RegraDeContabilizacaoDORNEVO.IdUnidadeDeNegocio : null,
				ValorDebito = this.Itens.Sum(item => item.ValorLiquido + item.ValorDesconto - item.ValorNaoReembolsavel)
            };

            return debito;
        }

		/// <summary>
		/// Debits the loss account with the full pre-discount amount. The non-reimbursable values
		/// are not subtracted here.
		/// </summary>
		private Partida ContabilizaDespesasNaoReembolsaveisGestaoDeFrotas()
		{
			if (!RegraDeContabilizacaoDORNEVO.IdContaDebitoValorNaoReembolsavel.HasValue)
			{
				throw new Exception("Conta para débito do prejuízo não parametrizada!");
			}

			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaConta(RegraDeContabilizacaoDORNEVO.IdContaDebitoValorNaoReembolsavel.Value);

			if (conta == null)
			{
				throw new Exception("Conta para débito do prejuízo não encontrada!");
			}

			// The business unit is taken from the cost center named in the rule, not from the rule
			// itself. It stays null when the rule has no cost center.
			CentroDeCustoBO centroDeCusto = RegraDeContabilizacaoDORNEVO.IdCentroDeCustoValorNaoReembolsavel == null ? null : base.repositorio.CentrosDeCustos.Consulta(RegraDeContabilizacaoDORNEVO.IdCentroDeCustoValorNaoReembolsavel.Value);

			Partida debito = new Partida
			{
				IdContaContabil = RegraDeContabilizacaoDORNEVO.IdContaDebitoValorNaoReembolsavel.Value,
				IdCentroDeCustos = conta.ExigeCentroDeCustos ? RegraDeContabilizacaoDORNEVO.IdCentroDeCustoValorNaoReembolsavel : null,
				IdUnidadeDeNegocios = centroDeCusto == null ? (int?)null : centroDeCusto.IdUnidade,
				ValorDebito = this.Itens.Sum(item => item.ValorLiquido + item.ValorDesconto),
				Historico = "DESPESA NÃO REEMBOLSÁVEL PELO CLIENTE"
			};

            return debito;
        }

		/// <summary>
		/// Creates one debit per item, worth its ICMS plus its ICMS-ST. When the parameter has no
		/// account, the method returns an empty list instead of throwing, so the tax simply goes
		/// unposted.
		/// </summary>
		private List<Partida> ContabilizaICMSARecuperar()
		{
			List<Partida> debitos = new List<Partida>();

			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");

			if (conta == null)
			{
				return debitos;
			}

			foreach (var item in this.ItensComICMSARecuperar)
			{
				Partida debito = new Partida
				{
					IdContaContabil = conta.Id,
					ValorDebito = item.ValorIcms + item.ValorIcmsSt,
					Historico ="ICMS a recuperar".Truncate(100)
				};

				debitos.Add(debito);
			}

			return debitos;
		}

		/// <summary>
		/// Creates one IPI debit per item. Like the ICMS helper, it returns an empty list when the
		/// account parameter is missing.
		/// </summary>
		private List<Partida> ContabilizaIPIARecuperar()
		{
			List<Partida> debitos = new List<Partida>();

			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");

			if (conta == null)
			{
				return debitos;
			}

			foreach (var item in this.ItensComIPIARecuperar)
			{
				Partida debito = new Partida
				{
					IdContaContabil = conta.Id,
					ValorDebito = item.ValorIpi,
					Historico = "IPI a recuperar".Truncate(100)
				};

				debitos.Add(debito);
			}

			return debitos;
		}

		/// <summary>
		/// Splits the invoice's net value over the items of the referenced sales invoices, in
		/// proportion to each item's net value. Only items whose credit coding has a business unit
		/// take part, and the unit of each item is the one charged.
		/// </summary>
		private List<Partida> ContabilizaDevolucaoDeVenda()
		{
			List<Partida> debitos = new List<Partida>();

			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DEBITO_DEVOLUCOES_DE_VENDAS");

			if (conta == null)
			{
				throw new Exception("Conta para débito da devolução não parametrizada!");
			}

			IEnumerable<int> idsDasNotasFiscaisDeSaidaReferenciadas = NotasReferenciadas
				.Where(n => n.IdNotaDeSaidaReferenciada.HasValue)
				.Select(n => n.IdNotaDeSaidaReferenciada.Value);

			if (!idsDasNotasFiscaisDeSaidaReferenciadas.Any())
			{
				throw new Exception("Notas fiscais de saída referenciadas não informadas!");
			}

			List<NotaFiscalDeSaidaBO> notasDeSaida = base.repositorio.NotasFiscaisDeSaida.Lista(idsDasNotasFiscaisDeSaidaReferenciadas);

			// Each referenced id must come back as a sales invoice. If any one is missing, the
			// counts differ and the method throws.
			if (notasDeSaida.Count != idsDasNotasFiscaisDeSaidaReferenciadas.Count())
			{
				throw new Exception("Notas de saída não encontradas!");
			}

			List<NotaFiscalDeSaidaBO.Item> vendasReferenciadas = new List<NotaFiscalDeSaidaBO.Item>();

			foreach (NotaFiscalDeSaidaBO nf in notasDeSaida)
			{
				vendasReferenciadas.AddRange(nf.Itens.Where(i => i.CodificacaoDoCredito.IdUnidadeDeNegocio.HasValue));
			}

			var valorTotalDasDevolucoes = vendasReferenciadas.Sum(i => i.ValorLiquido);

			// A zero total would cause a division by zero below. Passing this check also
			// guarantees at least one debit, so First() further down has an item to work on.
			if (valorTotalDasDevolucoes == 0)
			{
				throw new Exception("Valor total das vendas igual a zero!");
			}

			foreach (var item in vendasReferenciadas)
			{
				Partida debito = new Partida
				{
					IdContaContabil = conta.Id,
					IdUnidadeDeNegocios = item.CodificacaoDoCredito.IdUnidadeDeNegocio,
					Repositorio = base.repositorio
				};

				// For example, with a net value of 100 and three items of 1 each (total 3), each
				// share is 1/3*100 = 33.33.
				debito.ValorDebito = Math.Round(item.ValorLiquido / valorTotalDasDevolucoes * ValorLiquido, 2);

				debitos.Add(debito);
			}

			// In that example the shares add up to 99.99, so the first debit receives the missing
			// 0.01 and becomes 33.34. The debits then always add up exactly to ValorLiquido.
			var diferenca = ValorLiquido - debitos.Sum(p => p.ValorDebito);

			if (diferenca != 0)
			{
				//  ajusta o primeiro débito devido a arredondamentos
				var primeiroDebito = debitos.First();
				primeiroDebito.ValorDebito += diferenca;
			}

			return debitos;
		}

		/// <summary>
		/// Debits the transitory account for purchases with a fiscal receipt with the invoice's net
		/// value. It uses the same parameter that ContabilizaCompraComCFEPosteriorEmissaoDeNF
		/// credits.
		/// </summary>
		private Partida ContabilizaAcobertamentoDeCf()
		{
			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_COMPRAS_COM_CF");

			if (conta == null)
			{
				throw new Exception("Conta contábil transitória para compras com cupom fiscal e posterior emissão de nota fiscal ainda não definida!");
			}

            Partida debito = new Partida
            {
                IdContaContabil = conta.Id,
                IdClienteFornecedor = IdFornecedor,
                ValorDebito = this.ValorLiquido
            };

            return debito;
		}

		/// <summary>
		/// Credits the payable account from the supplier's record with the invoice's net value. It
		/// throws when the supplier has no such account.
		/// </summary>
		private Partida ContabilizaFornecedor()
		{
			if (!Fornecedor.IdContaFornecedor.HasValue)
			{
				throw new Exception("Conta contábil para escrituração de contas a pagar não definida no cadastro do fornecedor!");
			}

			Partida credito = new Partida
			{
				IdContaContabil = Fornecedor.IdContaFornecedor.Value,
                IdClienteFornecedor = this.IdFornecedor,
                ValorCredito = this.ValorLiquido
            };

			return credito;
		}

        /// <summary>
        /// Prefers the supplier credit account from RegraDeContabilizacaoDORNEVO and falls back to
        /// the account in the supplier's record.
        /// </summary>
        private Partida ContabilizaFornecedorGestaoDeFrotas()
        {
            Partida credito = new Partida
            {
                IdContaContabil = RegraDeContabilizacaoDORNEVO.IdContaCreditoFornecedores ?? this.Fornecedor.IdContaFornecedor.Value,
                IdClienteFornecedor = this.IdFornecedor,
                ValorCredito = this.ValorLiquido
            };

            return credito;
        }

        /// <summary>
        /// Credits the advance-billing account with the reimbursable total, mirroring
        /// ContabilizaDespesasReembolsaveis.
        /// </summary>
        private Partida ContabilizaCompraJaFaturada()
		{
			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_FATURAMENTO_ANTECIPADO");

			if (conta == null)
			{
				throw new Exception("Conta contábil de faturamento antecipado não encontrada!");
			}

			Partida credito = new Partida
			{
				IdContaContabil = conta.Id,
				IdClienteFornecedor = IdFornecedor,
				ValorCredito = Itens.Sum(item => item.ValorLiquido - item.ValorNaoReembolsavel)
			};

			return credito;
		}

		/// <summary>
		/// Creates one credit per line of the credit classification, carrying its account, business
		/// unit, cost center and rural property.
		/// </summary>
		private List<Partida> ContabilizaBonificacao()
		{
			List<Partida> partidas = new List<Partida>();

			if (ClassificacaoContabilDoCredito == null)
			{
				throw new Exception("Classificação contábil do crédito de receita com bonificação não informada!");
			}

			foreach (var item in ClassificacaoContabilDoCredito.Itens)
			{
				Partida credito = new Partida
				{
					IdContaContabil = item.IdContaContabil.Value,
					IdUnidadeDeNegocios = item.IdUnidadeDeNegocio,
					IdCentroDeCustos = item.IdCentroDeCustos,
					IdImovelRural = item.IdImovelRural,
					ValorCredito = item.Valor
				};

				partidas.Add(credito);
			}

			// Side effect: stores the reduced code of the first classification line's account as
			// the bonus-received parameter. The order of the lines therefore decides which code is
			// saved.
			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaConta(ClassificacaoContabilDoCredito.Itens.First().IdContaContabil.Value);

			base.repositorio.ParametrosDeSistema.AtualizaParametro("CONTA_CONTABIL_BONIFICACOES_RECEBIDAS", conta.CodigoReduzido);

			return partidas;
		}

		private Partida ContabilizaCompraComCFEPosteriorEmissaoDeNF()
		{
			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_COMPRAS_COM_CF");

			if (conta == null)
			{
				throw new Exception("Conta contábil transitória para compras com cupom fiscal e posterior emissão de nota fiscal ainda não definida!");
			}

			Partida credito = new Partida
			{
				IdContaContabil = conta.Id,
				IdClienteFornecedor = IdFornecedor,
				ValorCredito = this.ValorLiquido
			};

			return credito;
		}

		/// <summary>
		/// Same shape as ContabilizaBonificacao, but it uses the discount classification and
		/// updates the discounts-obtained parameter.
		/// </summary>
		private List<Partida> ContabilizaDescontos()
		{
			List<Partida> partidas = new List<Partida>();

			if (ClassificacaoContabilDoDesconto == null)
			{
				throw new Exception("Classificação contábil do desconto não informada!");
			}

			foreach (var item in ClassificacaoContabilDoDesconto.Itens)
			{
				Partida credito = new Partida
				{
					IdContaContabil = item.IdContaContabil.Value,
					IdUnidadeDeNegocios = item.IdUnidadeDeNegocio,
					IdCentroDeCustos = item.IdCentroDeCustos,
					IdImovelRural = item.IdImovelRural,
					ValorCredito = item.Valor
				};

				partidas.Add(credito);
			}

			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaConta(ClassificacaoContabilDoDesconto.Itens.First().IdContaContabil.Value);

			base.repositorio.ParametrosDeSistema.AtualizaParametro("CONTA_CONTABIL_DESCONTOS_OBTIDOS", conta.CodigoReduzido);

			return partidas;
		}

        /// <summary>
        /// Credits the rule's rebate account with the total of the invoice discounts, charged to
        /// the rule's business unit.
        /// </summary>
        private Partida ContabilizaRebates()
        {
			return new Partida
			{
				IdContaContabil = RegraDeContabilizacaoDORNEVO.IdContaCreditoRebates.Value,
				IdUnidadeDeNegocios = RegraDeContabilizacaoDORNEVO.IdUnidadeDeNegocio,
				ValorCredito = ValorTotalDosDescontos
            };
        }

        /// <summary>
        /// Lets each retention item build its own tax-payable credit from the retention parameters,
        /// which are loaded once for the whole loop. Items with a zero value are skipped, and so
        /// are items that return no credit.
        /// </summary>
        private List<Partida> ContabilizaRetencoes()
		{
			List<Partida> partidas = new List<Partida>();
			var parametrosDasRetencoesDeImpostos = base.repositorio.ParametrosDeSistema.ConsultaParametrosDasRetencoesDeImpostos();

			foreach (var item in this.Retencoes.Itens)
			{
				if (item.Valor == 0)
				{
					continue;
				}

				Partida credito = item.GeraCreditoDeImpostoRetidoARecolher(parametrosDasRetencoesDeImpostos);

				if (credito != null)
				{
					partidas.Add(credito);
				}
			}

			return partidas;
		}

		/// <summary>
		/// Posts each nonzero retention as a credit back onto the account, cost center and business
		/// unit of the lancamento's first debit. The caller must add the debits before calling
		/// this, or First() throws.
		/// </summary>
		private List<Partida> ContabilizaRetencoesDespesasReembolsaveisGestaoDeFrotas(LancamentoContabilBO lancamento)
		{
			List<Partida> partidas = new List<Partida>();

			var contaDebito = lancamento.Debitos.First().IdContaContabil;
			var centroDeCustos = lancamento.Debitos.First().IdCentroDeCustos;
			var unidadeDeNegocios = lancamento.Debitos.First().IdUnidadeDeNegocios;

			foreach (var item in this.Retencoes.Itens)
			{
				if (item.Valor == 0)
				{
					continue;
				}

                Partida descontoNoAdiantamento = new Partida
                {
                    Historico = ("DESCONTO REF. RETENÇÃO DE " + item.NomeDoImposto).Truncate(100),
                    IdContaContabil = contaDebito,
                    IdUnidadeDeNegocios = unidadeDeNegocios,
                    IdCentroDeCustos = centroDeCustos,
                    ValorCredito = item.Valor
                };

				partidas.Add(descontoNoAdiantamento);
			}

			return partidas;
		}

		/// <summary>
		/// Credits the sales-return account with the invoice's net value, on the supplier's entity.
		/// This is the credit side of the purchase-return posting.
		/// </summary>
		private Partida ContabilizaDevolucao()
		{
			ContaContabilBO conta = base.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CREDITO_DEVOLUCOES_DE_VENDAS");

			if (conta == null)
			{
				throw new Exception("Conta contábil de crédito das devoluções de vendas não parametrizada!");
			}

            Partida credito = new Partida
            {
                IdContaContabil = conta.Id,
                IdClienteFornecedor = IdFornecedor,
                ValorCredito = this.ValorLiquido
            };

            return credito;
		}
	}
}
