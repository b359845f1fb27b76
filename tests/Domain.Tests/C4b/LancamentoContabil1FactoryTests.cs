/*
 * Covers LancamentoContabil1Factory, whose Cria overloads and named methods each build one kind of
 * journal entry from a business record. These include recurring titles, advance-billing offsets,
 * apportionments, service orders, feed consumption, stock moves, harvest loads, freight,
 * unrealised exchange variation and interest-provision write-offs. The expected postings are given
 * as (account, debit, credit) tuples in the order the factory adds them. Several cases check
 * rounding, where the last share absorbs the remaining cents. Some inputs come from repository
 * mocks, and some are passed in directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataTransfer.DTO;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;
using Domain.entity;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.PlanejamentoAgricola;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class LancamentoContabil1FactoryTests
	{
		readonly LancamentoContabil1Factory fabrica = new LancamentoContabil1Factory();

		/// <summary>
		/// Flattens postings to (account, debit, credit) so whole entries compare in one assertion.
		/// A null marks the side a posting does not use.
		/// </summary>
		static (int, decimal?, decimal?)[] Partidas(LancamentoContabilBO l) => l.Partidas.Select(p => (p.IdContaContabil, p.ValorDebito, p.ValorCredito)).ToArray();

		static LancamentoContabilDTO Modelo()
		{
			// The date inside Historico is the part the factory rewrites for each installment, and
			// the single debit posting is the template to copy.
			var modelo = new LancamentoContabilDTO { Historico = "ALUGUEL VENCIMENTO 10/01/2024", Origem = "ContasAPagar", TimeStamp = new byte[] { 1 }, Valor = 1m };
			modelo.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 1, ValorDebito = 1m });
			return modelo;
		}

		[Fact]
		public void C4_65_clona_modelo_para_parcela_recorrente()
		{
			var aPagar = fabrica.Cria(Modelo(), new ContaAPagarBO { Id = 7, DataVencimento = new DateTime(2024, 2, 10), DataEmissao = new DateTime(2024, 1, 3), ValorPrincipal = 300m });
			var aReceber = fabrica.Cria(Modelo(), new ContaAReceber { Id = 8, DataVencimento = new DateTime(2024, 3, 5), DataEmissao = new DateTime(2024, 1, 4), ValorPrincipal = 200m });

			// The date in the history becomes the title's due date, so 10/01/2024 turns into
			// 10/02/2024. DataReferencia takes the emission date, IdOrigem the title's Id and
			// Valor its ValorPrincipal.
			Assert.Equal(("ALUGUEL VENCIMENTO 10/02/2024", new DateTime(2024, 1, 3), 7, 300m), (aPagar.Historico, aPagar.DataReferencia.Value, aPagar.IdOrigem, aPagar.Valor.Value));
			Assert.Equal(("ALUGUEL VENCIMENTO 05/03/2024", 8, 200m), (aReceber.Historico, aReceber.IdOrigem, aReceber.Valor.Value));
		}

		/// <summary>
		/// The offset is the smaller of the billable total and the advance balance: min(100, 60) =
		/// 60 and min(50, 60) = 50.
		/// </summary>
		[Theory]
		[InlineData(100, 60, 60)]
		[InlineData(50, 60, 50)]
		public void C4_66_compensa_faturamento_antecipado_pelo_menor_valor(int total, int saldo, int esperado)
		{
			var lancamento = fabrica.Cria(new FaturavelDTO { Id = 3, IdEmpresa = 2, IdSacado = 9, IdContaDeReceita = 40, IdUnidadeDeNegocio = 5, ValorTotal = total, SaldoFaturamentoAntecipado = saldo }, 11, 30);

			Assert.Equal(("Compensação Fat. Antecipado", 3, 2, 11, (decimal)esperado), (lancamento.Origem, lancamento.IdOrigem, lancamento.IdEmpresa, lancamento.IdAnoAgricola, lancamento.Valor.Value));
			// The debit goes to the account passed in (30) and the credit to the billable's
			// revenue account 40. The debit carries the payer 9, and the credit carries business
			// unit 5.
			Assert.Equal(new[] { (30, (decimal?)esperado, (decimal?)null), (40, null, esperado) }, Partidas(lancamento));
			Assert.Equal((9, (int?)5), (lancamento.Debitos[0].IdClienteFornecedor.Value, lancamento.Creditos[0].IdUnidadeDeNegocios));
		}

		[Fact]
		public void C4_67_rateia_por_contrato_e_por_percentual()
		{
			var porContrato = fabrica.Cria(new RateioPorContratoDTO
			{
				DataDeReferencia = new DateTime(2024, 4, 30), IdCentroDeCustos = 4, ContaDeOrigem = new ContaContabilDTO { Id = 20 }, ValorARatear = 90m,
				Contratos = new List<RateioPorContratoDTO.Contrato> { new RateioPorContratoDTO.Contrato { IdContrato = 1, Valor = 90m }, new RateioPorContratoDTO.Contrato { IdContrato = 2, Valor = 0m } }
			});
			// Contract 2 has a zero value and is expected to produce no posting. Only the 90
			// credit out of account 20 and the 90 debit into account 20 remain.
			Assert.Equal(new[] { (20, (decimal?)null, (decimal?)90m), (20, 90m, null) }, Partidas(porContrato));
			// The credit keeps the source cost center 4. The debit is tied to contract 1 with the
			// link type "Contrato de serviços".
			Assert.Equal(((int?)4, (int?)1, "Contrato de serviços"), (porContrato.Creditos[0].IdCentroDeCustos, porContrato.Debitos[0].IdVinculo, porContrato.Debitos[0].TipoDeVinculo));

			var rateio = new RateioDTO
			{
				DataDeReferencia = new DateTime(2024, 4, 30),
				Destinos = new List<RateioDTO.Destino>
				{
					new RateioDTO.Destino { TipoDeDestino = 1, IdDestino = 7, Percentagem = 33.33m },
					new RateioDTO.Destino { TipoDeDestino = 1, IdDestino = 8, Percentagem = 33.33m },
					new RateioDTO.Destino { TipoDeDestino = 2, IdDestino = 9, IdUnidadeDeNegocio = 3, Percentagem = 33.34m },
				}
			};
			var porPercentual = fabrica.Cria(rateio, new RateioDTO.Origem { IdContaContabil = 21, ValorARatear = 100.01m });

			// 33.33% of 100.01 rounds to 33.33 twice. The last destination takes the remainder,
			// 100.01 − 66.66 = 33.35, not its own 33.34% share, so the debits add up to the single
			// 100.01 credit.
			Assert.Equal(new decimal?[] { 33.33m, 33.33m, 33.35m }, porPercentual.Debitos.Select(d => d.ValorDebito).ToArray());
			Assert.Equal(100.01m, porPercentual.Creditos.Single().ValorCredito);
			// Destination type 1 fills the cost center, and type 2 fills the link id.
			Assert.Equal(new[] { ((int?)7, (int?)null), (8, null), (null, 9) }, porPercentual.Debitos.Select(d => (d.IdCentroDeCustos, d.IdVinculo)).ToArray());
		}

		[Fact]
		public void C4_68_contabiliza_ordem_de_servico_por_area()
		{
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.OperacoesAgricolas).Setup(o => o.Consulta(2)).Returns(new OperacaoAgricolaBO { Nome = "PLANTIO" });
			repo.Em(r => r.Culturas).Setup(c => c.Consulta(3)).Returns(new CulturaBO { Nome = "SOJA" });
			repo.Em(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(4)).Returns(new AnoAgricolaBO { AnoFormatado = "2024/2025" });
			repo.Em(r => r.OrdensDeCompras).Setup(o => o.Consulta(5)).Returns(new OrdemDeCompraBO { IdFornecedor = 6 });
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.Consulta(6)).Returns(new ClienteFornecedorBO { IdContaFornecedor = 60 });
			var lavouras = repo.Em(r => r.Lavouras);
			// Each field's cost center is its id × 10, and each cost center's unit is its id + 1.
			// Fields 1 and 2 therefore reach units 11 and 21.
			lavouras.Setup(l => l.Consulta(It.IsAny<int>())).Returns((int id) => new LavouraBO { IdEmpresa = 1, IdCentroDeCusto = id * 10 });
			repo.Em(r => r.CentrosDeCustos).Setup(c => c.Consulta(It.IsAny<int>())).Returns((int id) => new CentroDeCustoBO { IdUnidade = id + 1 });
			var ordem = new OrdemDeServicoBO { Id = 12, Repositorio = repo.Object, IdOperacaoAgricola = 2, IdCultura = 3, IdAnoAgricola = 4, IdOrdemDeCompra = 5, Safra = "VERÃO", ValorPorHa = 10.333m, AreaTotal = 30m, DataDeEmissao = new DateTime(2024, 9, 1) };
			ordem.AdicionaLavoura(new OrdemDeServicoBO.LavouraAlvoBO { IdLavoura = 1, Area = 10m });
			ordem.AdicionaLavoura(new OrdemDeServicoBO.LavouraAlvoBO { IdLavoura = 2, Area = 20m });

			var lancamento = fabrica.Cria(ordem, 70);

			Assert.Equal(("SERVIÇOS DE PLANTIO - SOJA SAFRA 2024/2025 VERÃO", "OS 12", 1, 309.99m), (lancamento.Historico, lancamento.NumeroDocumento, lancamento.IdEmpresa, lancamento.Valor.Value));
			// Each field is charged ValorPorHa × area: 10.333 × 10 = 103.33 and 10.333 × 20 =
			// 206.66. The 309.99 total is credited to account 60, reached through the purchase
			// order's supplier 6.
			Assert.Equal(new[] { (70, (decimal?)103.33m, (decimal?)null), (70, 206.66m, null), (60, null, 309.99m) }, Partidas(lancamento));
			// The units 11 and 21 come through each field's cost center. The credit carries the
			// supplier 6.
			Assert.Equal(new int?[] { 11, 21 }, lancamento.Debitos.Select(d => d.IdUnidadeDeNegocios));
			Assert.Equal(6, lancamento.Creditos[0].IdClienteFornecedor);
		}

		/// <summary>
		/// Item 1 leads to stock group 2 with stock account 50 and the given cost account. Location
		/// 3 leads to company 4, which becomes the entry's company.
		/// </summary>
		static MovimentoDeEstoqueBO Movimento(Mock<IRepositorio> repo, int? idCustoDespesa, decimal valor)
		{
			repo.Em(r => r.ItensDeEstoque).Setup(i => i.Consulta(1)).Returns(new ItemDeEstoqueBO { IdGrupo = 2 });
			repo.Em(r => r.GruposDeEstoque).Setup(g => g.ConsultaGrupo(2)).Returns(new GrupoDeEstoqueBO { Nome = "RAÇÕES", IdContaContabil = 50, IdCustoDespesa = idCustoDespesa });
			repo.Em(r => r.LocaisDeArmazenagem).Setup(l => l.ConsultaLocal(3)).Returns(new LocalDeArmazenagemBO { IdEmpresa = 4 });
			return new MovimentoDeEstoqueBO { Repositorio = repo.Object, IdItem = 1, IdLocal = 3, Valor = valor };
		}

		[Fact]
		public void C4_69_contabiliza_consumo_diario_de_racao()
		{
			var movimento = Movimento(new Mock<IRepositorio>(), 51, 80m);
			var consumo = new ConsumoDeRacaoDTO { Id = 15, DataDeReferencia = new DateTime(2024, 5, 1), IdCentroDeCusto = 6, NomeDoCentroDeCusto = "GALPÃO 1", NomeDoItemDeEstoque = "RAÇÃO" };

			var lancamento = fabrica.Cria(consumo, movimento, new CentroDeCustoBO { IdUnidade = 7 });

			Assert.Equal(("CONSUMO DE RAÇÃO EM GALPÃO 1 NESTA DATA", "15", 4, 80m), (lancamento.Historico, lancamento.NumeroDocumento, lancamento.IdEmpresa, lancamento.Valor.Value));
			// Consumption debits the group's cost account 51 and credits its stock account 50. The
			// debit takes cost center 6 from the consumption and unit 7 from the cost center
			// passed in.
			Assert.Equal(new[] { (51, (decimal?)80m, (decimal?)null), (50, null, 80m) }, Partidas(lancamento));
			Assert.Equal(((int?)6, (int?)7), (lancamento.Debitos[0].IdCentroDeCustos, lancamento.Debitos[0].IdUnidadeDeNegocios));

			var semConta = Movimento(new Mock<IRepositorio>(), null, 80m);
			// Without a cost account on the group, the factory throws with the group's name in the
			// message.
			Assert.Equal("Conta de custo não definida para o grupo de estoque RAÇÕES!", Assert.Throws<Exception>(() => fabrica.Cria(consumo, semConta, new CentroDeCustoBO())).Message);
		}

		[Theory]
		[InlineData("ENTRADA", 30, null)]
		[InlineData("SAIDA", null, 30)]
		public void C4_70_contabiliza_movimento_de_estoque_com_contrapartida(string natureza, int? debito, int? credito)
		{
			var movimento = new MovimentoDeEstoque { Id = 5, IdEmpresa = 1, Natureza = natureza, Valor = 30m, DataReferencia = new DateTime(2024, 1, 2), IdContaContabilContraPartida = 99, Historico = "H" };
			movimento.Partidas = new List<PartidaContabil>
			{
				new PartidaContabil { IdContaContabil = 10, Natureza = "DEBITO", Valor = 20m, IdCentroDeCusto = 3 },
				new PartidaContabil { IdContaContabil = 11, Natureza = "CREDITO", Valor = 10m, IdCentroDeCusto = 4 },
			};

			// Only cost center 3 is supplied. Postings whose cost center is not in this list, and
			// the counterpart posting, are expected to get no unit.
			var lancamento = fabrica.Cria(movimento, new[] { new CentroDeCustoBO { Id = 3, IdUnidade = 8 } });

			Assert.Equal(("MovimentoDeEstoque", 5, 30m), (lancamento.Origem, lancamento.IdOrigem, lancamento.Valor.Value));
			// The move's own postings are copied as they are. A counterpart of the move's full
			// value on account 99 is added: as a debit for ENTRADA and as a credit for SAIDA.
			Assert.Equal(new[] { (10, (decimal?)20m, (decimal?)null), (11, null, 10m), (99, debito, credito) }, Partidas(lancamento));
			Assert.Equal(new int?[] { 8, null, null }, lancamento.Partidas.Select(p => p.IdUnidadeDeNegocios));
		}

		/// <summary>
		/// The departure time of 15:00 lets the harvest case show that DataReferencia keeps only
		/// the date.
		/// </summary>
		static Romaneio Romaneio() => new Romaneio { Id = 9, IdAnoAgricola = 2, DataDaSaida = new DateTime(2024, 3, 1, 15, 0, 0), NumeroNotaFiscalOrigem = "1", NumeroNotaFiscalDestino = "2" };

		[Fact]
		public void C4_71_contabiliza_colheita_transferencia_e_cmv_do_romaneio()
		{
			var cultura = new CulturaBO { IdContaCulturasEmFormacao = 30, IdContaCmv = 31 };
			var grupo = new GrupoDeEstoqueBO { IdContaContabil = 50 };
			var local = new LocalDeArmazenagemBO { IdEmpresa = 4, IdUnidadeDeNegocio = 6 };

			var colheita = fabrica.Cria(Romaneio(), new MovimentoDeEstoqueBO { Valor = 500m, Historico = "COLHEITA" }, grupo, new Lavoura { IdEmpresa = 3 }, cultura);
			// The document number names both the origin and destination NFs, and the company comes
			// from the field.
			Assert.Equal(("Romaneio", 9, new DateTime(2024, 3, 1), "ORIGEM: NF 1, DESTINO: NF 2", 3), (colheita.Origem, colheita.IdOrigem, colheita.DataReferencia.Value, colheita.NumeroDocumento, colheita.IdEmpresa));
			// Harvest credits the crops-in-formation account 30 and debits stock account 50.
			Assert.Equal(new[] { (30, (decimal?)null, (decimal?)500m), (50, 500m, null) }, Partidas(colheita));

			var transferencias = new[] { fabrica.Cria(Romaneio(), new MovimentoDeEstoqueDTO { Valor = 70m }, grupo, local), fabrica.Cria(Romaneio(), new MovimentoDeEstoqueBO { Valor = 70m }, grupo, local) };
			// The DTO and BO overloads are expected to give the same entry. A balance transfer
			// moves 70 out of and back into account 50, for the location's company 4. The string
			// form prints a null side as empty.
			Assert.All(transferencias, t => Assert.Equal((true, 4, "[(50, , 70), (50, 70, )]"), (t.IsTransferenciaDeSaldo, t.IdEmpresa, "[" + string.Join(", ", Partidas(t)) + "]")));

			var cmvs = new[] { fabrica.Cria(Romaneio(), new MovimentoDeEstoqueDTO { Valor = 80m }, grupo, local, cultura), fabrica.Cria(Romaneio(), new MovimentoDeEstoqueBO { Valor = 80m }, grupo, local, cultura) };
			// Cost of goods sold credits stock 50 and debits the crop's CMV account 31, with the
			// debit carrying the location's unit 6.
			Assert.All(cmvs, c => Assert.Equal(new[] { (50, (decimal?)null, (decimal?)80m), (31, 80m, null) }, Partidas(c)));
			Assert.All(cmvs, c => Assert.Equal((int?)6, c.Debitos[0].IdUnidadeDeNegocios));
		}

		[Theory]
		[InlineData(true, 900)]   // final destination weight
		[InlineData(false, 1000)] // destination weight
		public void C4_71_embarque_valora_peso_pelo_preco_de_pauta(bool deduzirDescontos, int peso)
		{
			var anterior = CultureInfo.CurrentCulture;
			// Historico formats the price with the current culture. pt-BR is set so 1.5 prints as
			// "1,5", and the finally block restores the previous culture.
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
			try
			{
				var romaneio = Romaneio();
				romaneio.PesoLiquidoOrigem = 1100; romaneio.PesoLiquidoFinalOrigem = 1050; romaneio.PesoLiquidoDestino = 1000; romaneio.PesoLiquidoFinalDestino = 900;
				romaneio.PrecoDePauta = 1.5m; romaneio.NomeDoItemDeEstoque = "SOJA"; romaneio.NomeDoCliente = "CLIENTE"; romaneio.NomeDoLocalDeDestino = "PORTO"; romaneio.TipoDeOrigem = "ARMAZÉM"; romaneio.NomeDoLocalDeOrigem = "SILO";

				var lancamento = fabrica.Cria(romaneio, new ItemDeEstoqueBO { DeduzirDescontos = deduzirDescontos }, new Lavoura { IdEmpresa = 3, IdUnidadeDeNegocio = 5 }, new CulturaBO { IdContaCulturasEmFormacao = 30, IdContaCmv = 31 });

				// The history quotes PesoLiquidoFinalOrigem (1050) in either case.
				Assert.Equal("EMBARQUE DE 1050 Kg DE SOJA DE SILO PARA CLIENTE PORTO (CUSTO R$ 1,5/Kg)", lancamento.Historico);
				// Valor uses the final destination weight when the item deducts discounts (900 ×
				// 1.5 = 1350). Otherwise it uses the destination weight (1000 × 1.5 = 1500).
				Assert.Equal(peso * 1.5m, lancamento.Valor);
				Assert.Equal(new[] { (30, (decimal?)null, (decimal?)(peso * 1.5m)), (31, peso * 1.5m, null) }, Partidas(lancamento));
			}
			finally { CultureInfo.CurrentCulture = anterior; }
		}

		[Fact]
		public void C4_72_contabiliza_frete_de_graos_a_pagar()
		{
			var romaneio = Romaneio();
			romaneio.NumeroDoConhecimento = "CT-9"; romaneio.NomeDaTransportadora = "TRANSP"; romaneio.IdTransportadora = 8; romaneio.IdProdutor = 2; romaneio.ValorLiquidoFrete = 300m;
			romaneio.DebitosDoFrete = new List<LancamentoContabilDTO.Partida> { new LancamentoContabilDTO.Partida { IdContaContabil = 70, IdCentroDeCustos = 3, ValorDebito = 300m } };

			var lancamento = fabrica.Cria(romaneio, null, new ClienteFornecedorBO { IdContaFornecedor = 80 });

			// IdEmpresa comes from the producer id 2. The document number is the bill of lading
			// number.
			Assert.Equal(("FreteDeGraos", "CTRC CT-9 DE TRANSP", "CT-9", 2, 300m), (lancamento.Origem, lancamento.Historico, lancamento.NumeroDocumento, lancamento.IdEmpresa, lancamento.Valor.Value));
			// The carrier's supplier account 80 is credited the net freight. The given freight
			// debits are copied in after it.
			Assert.Equal(new[] { (80, (decimal?)null, (decimal?)300m), (70, 300m, null) }, Partidas(lancamento));
			Assert.Equal(((int?)8, (int?)3), (lancamento.Creditos[0].IdClienteFornecedor, lancamento.Debitos[0].IdCentroDeCustos));
		}

		/// <summary>
		/// These parameter keys choose the accounts for unrealised exchange variation: 90 for the
		/// expense side and 91 for the income side.
		/// </summary>
		static readonly Dictionary<string, ContaContabilBO> ContasDeVariacao = new Dictionary<string, ContaContabilBO>
		{
			["CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"] = new ContaContabilBO { Id = 90 },
			["CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"] = new ContaContabilBO { Id = 91 },
		};

		/// <summary>
		/// Only the accounts of this provision matter to the variation cases. The principal passed
		/// in may differ from the title's without changing the expected postings.
		/// </summary>
		static LancamentoContabilDTO Provisao(decimal principal)
		{
			var provisao = new LancamentoContabilDTO();
			provisao.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 1, ValorDebito = principal });
			provisao.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 5, ValorCredito = principal });
			return provisao;
		}

		/// <summary>
		/// Variation is ValorDaVariacaoCambial − ValorDaVariacaoCambialPaga. 150 − 100 = 50 debits
		/// expense 90 and credits the provision's credit account 5. 100 − 130 = −30 instead credits
		/// income 91 and debits account 5, with 30 as the amount.
		/// </summary>
		[Theory]
		[InlineData(150, 100, 90, 50)]   // expense: debit expense account, credit supplier account
		[InlineData(100, 130, 91, -30)]  // income: credit income account, debit supplier account
		public void C4_73_variacao_cambial_a_realizar_de_conta_a_pagar(int variacao, int paga, int contaEsperada, int valor)
		{
			var titulo = new ContaAPagar { Id = 4, IdFornecedor = 8, NomeDoFornecedor = "F", NumeroDocumento = "D1", ValorPrincipal = 1000m, ValorDaVariacaoCambial = variacao, ValorDaVariacaoCambialPaga = paga, LancamentoContabil = Provisao(999m) };

			var lancamento = fabrica.CriaLancamentoDeVariacaoCambialARealizar(titulo, ContasDeVariacao);

			var v = Math.Abs(valor);
			Assert.Equal(("VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A F D1", (decimal)v), (lancamento.Historico, lancamento.Valor.Value));
			Assert.Equal(valor > 0
				? new[] { (90, (decimal?)v, (decimal?)null), (5, null, v) }
				: new[] { (91, (decimal?)null, (decimal?)v), (5, v, null) }, Partidas(lancamento));
			// The posting on the provision's own account carries the supplier id.
			Assert.Equal(8, lancamento.Partidas[1].IdClienteFornecedor);
			Assert.Equal(contaEsperada, lancamento.Partidas[0].IdContaContabil);
		}

		[Fact]
		public void C4_73_variacao_cambial_a_realizar_de_conta_a_receber_e_recorrente()
		{
			var titulo = new ContaAReceber { Id = 6, IdCliente = 3, NomeDoCliente = "C", NumeroDocumento = "R1", ValorPrincipal = 500m, ValorDaVariacaoCambialAReceber = 20m, LancamentoContabil = Provisao(500m) };
			var aReceber = fabrica.CriaLancamentoDeVariacaoCambialARealizar(titulo, ContasDeVariacao);
			// For a receivable, a positive 20 credits income 91. The provision's debit account 1
			// is debited and carries the customer 3.
			Assert.Equal(new[] { (91, (decimal?)null, (decimal?)20m), (1, 20m, null) }, Partidas(aReceber));
			Assert.Equal(3, aReceber.Partidas[1].IdClienteFornecedor);

			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.Consulta(8)).Returns(new ClienteFornecedorBO { Nome = "F" });
			// The recurring overload looks up the supplier name by IdFornecedor through the
			// repository. A variation of −12 credits income 91 for 12 and debits account 5.
			var recorrente = fabrica.CriaLancamentoDeVariacaoCambialARealizar(new LancamentoDeContasAPagarRecorrentesDTO { LancamentoContabil = Provisao(100m) },
				new ContaAPagarBO { Repositorio = repo.Object, IdFornecedor = 8, NumeroDocumento = "D2", ValorPrincipal = 100m, ValorDaVariacaoCambial = -12m }, ContasDeVariacao);
			Assert.Equal("VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A F D2", recorrente.Historico);
			Assert.Equal(new[] { (91, (decimal?)null, (decimal?)12m), (5, 12m, null) }, Partidas(recorrente));

			titulo.ValorDaVariacaoCambialAReceber = -5m;
			var semConta = new Dictionary<string, ContaContabilBO>();
			// A negative receivable variation needs the expense account. With an empty dictionary,
			// the factory throws.
			Assert.Equal("Conta contábil de despesas de variação cambial a realizar não encontrada!", Assert.Throws<Exception>(() => fabrica.CriaLancamentoDeVariacaoCambialARealizar(titulo, semConta)).Message);
		}

		/// <summary>
		/// The 90 interest provision credits 60 to account 61 (with cost center 2) and 30 to
		/// account 62. This gives the 2:1 split that every write-off below scales.
		/// </summary>
		static LancamentoContabilDTO ProvisaoDeJuros(string origem)
		{
			var provisao = new LancamentoContabilDTO { Origem = origem, IdOrigem = 3, Valor = 90m };
			provisao.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 60, ValorDebito = 90m });
			provisao.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 61, ValorCredito = 60m, IdCentroDeCustos = 2 });
			provisao.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 62, ValorCredito = 30m });
			return provisao;
		}

		[Fact]
		public void C4_74_baixa_provisao_de_juros_proporcionalmente()
		{
			var provisao = new LancamentoContabilBO { Valor = 90m };
			provisao.Atualiza(ProvisaoDeJuros("ProvisaoDeJuros"));

			var baixa = fabrica.CriaBaixaDeProvisaoDeJuros(new CompensacaoDeContasAPagarDTO.Baixa { IdContaAPagar = 4, NomeDoFornecedor = "F", ValorBaixaProvisaoJuros = 45m }, provisao, new DateTime(2024, 6, 1), 2);

			Assert.Equal(("BAIXA DE JUROS PROVISIONADOS TÍTULO 4 DE F", "BaixaDeProvisaoDeJuros", 45m), (baixa.Historico, baixa.Origem, baixa.Valor.Value));
			// Writing off 45 of 90 reverses half of each credit as a debit: 61 gets 30 and 62 gets
			// 15. Account 60 is credited the 45.
			Assert.Equal(new[] { (61, (decimal?)30m, (decimal?)null), (62, 15m, null), (60, null, 45m) }, Partidas(baixa));

			var repo = new Mock<IRepositorio>();
			// Only the payment of title 4 has an amount to write off, and title 5 is not among the
			// titles passed in. A single write-off is expected.
			var movimentacao = new MovimentacaoFinanceiraBO(repo.Object) { Data = new DateTime(2024, 6, 2), PagamentosDeTitulos = new List<PagamentoDeTituloBO> { new PagamentoDeTituloBO { IdContaAPagar = 4, ValorBaixaProvisaoJuros = 30m }, new PagamentoDeTituloBO { IdContaAPagar = 5 } } };
			var titulos = new[] { new ContaAPagar { Id = 4, Origem = "Financiamento", IdOrigem = 3, IdEmpresa = 2, NomeDoFornecedor = "F" } };
			var baixas = fabrica.CriaBaixasDeProvisoesDeJuros(movimentacao, titulos, new[] { ProvisaoDeJuros("ProvisaoDeJuros"), ProvisaoDeJuros("Financiamento - Provisão Juros") }, 7);

			var unica = Assert.Single(baixas);
			Assert.Equal(("4", 7, 2, 30m), (unica.NumeroDocumento, unica.IdAnoAgricola, unica.IdEmpresa, unica.Valor.Value));
			// The 30 write-off is split 2:1 into 20 and 10. The document number is the title id,
			// the agricultural year is the 7 passed in, and the company comes from the title.
			Assert.Equal(new[] { (61, (decimal?)20m, (decimal?)null), (62, 10m, null), (60, null, 30m) }, Partidas(unica));

			titulos[0].IdOrigem = 8;
			// With IdOrigem 8, neither the title's origin nor any provision's IdOrigem 3 matches,
			// so the factory throws naming title 4.
			Assert.Equal("Provisão contábil dos juros do título 4 não encontrada!", Assert.Throws<Exception>(() => fabrica.CriaBaixasDeProvisoesDeJuros(movimentacao, titulos, new[] { ProvisaoDeJuros("Financiamento - Provisão Juros") }, 7)).Message);

			LancamentoContabilDTO Juros(int idTitulo, int fornecedor, int conta)
			{
				var juros = new LancamentoContabilDTO { Origem = "ProvisaoDeJuros", IdOrigem = idTitulo, Valor = 300m };
				juros.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 4100, ValorDebito = 300m });
				juros.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = conta, ValorCredito = 300m, IdClienteFornecedor = fornecedor });
				return juros;
			}
			var pagamento = new MovimentacaoFinanceiraBO(repo.Object) { PagamentosDeTitulos = new List<PagamentoDeTituloBO> { new PagamentoDeTituloBO { IdContaAPagar = 720, ValorBaixaProvisaoJuros = 300m }, new PagamentoDeTituloBO { IdContaAPagar = 721, ValorBaixaProvisaoJuros = 300m } } };
			// Each title has its own provision, keyed by Origem "ProvisaoDeJuros" and IdOrigem
			// equal to the title id. Each write-off is expected to reverse its own provision's
			// credit account and supplier, and to keep the title id as IdOrigem.
			var doisTitulos = fabrica.CriaBaixasDeProvisoesDeJuros(pagamento, new[] { new ContaAPagar { Id = 720 }, new ContaAPagar { Id = 721 } }, new[] { Juros(720, 93, 2190), Juros(721, 94, 2191) }, 7);
			Assert.Equal(new[] { (720, 2190, 93), (721, 2191, 94) }, doisTitulos.Select(l => (l.IdOrigem, l.Partidas[0].IdContaContabil, l.Partidas[0].IdClienteFornecedor.Value)));

			var emTercos = ProvisaoDeJuros("ProvisaoDeJuros");
			emTercos.Partidas[1].ValorCredito = 30m;
			emTercos.Partidas.Add(new LancamentoContabilDTO.Partida { IdContaContabil = 63, ValorCredito = 30m });
			var provisaoEmTercos = new LancamentoContabilBO { Valor = 90m };
			provisaoEmTercos.Atualiza(emTercos);
			// Three equal 30 credits give 10/3 each. The first two round to 3.33, and the last
			// absorbs the remainder, 10 − 6.66 = 3.34.
			var tercos = new[] { (61, (decimal?)3.33m, (decimal?)null), (62, 3.33m, null), (63, 3.34m, null), (60, null, 10m) };
			Assert.Equal(tercos, Partidas(fabrica.CriaBaixaDeProvisaoDeJuros(new CompensacaoDeContasAPagarDTO.Baixa { IdContaAPagar = 4, ValorBaixaProvisaoJuros = 10m }, provisaoEmTercos, new DateTime(2024, 6, 1), 2)));
			movimentacao.PagamentosDeTitulos[0].ValorBaixaProvisaoJuros = 10m;
			// With no origin on the title, the provision is found by Origem "ProvisaoDeJuros" and
			// IdOrigem equal to the title id 4. The same thirds are expected.
			titulos[0].Origem = null;
			emTercos.IdOrigem = 4;
			Assert.Equal(tercos, Partidas(Assert.Single(fabrica.CriaBaixasDeProvisoesDeJuros(movimentacao, titulos, new[] { emTercos }, 7))));
		}

		[Fact]
		public void C4_75_contabiliza_ficha_de_aplicacao_um_lancamento_por_empresa()
		{
			var ficha = new FichaDeAplicacaoDeInsumosDTO
			{
				Id = 21, IdAnoAgricola = 3, DataDaAplicacao = new DateTime(2024, 10, 1),
				Aplicacoes = new List<FichaDeAplicacaoDeInsumosDTO.Aplicacao>
				{
					new FichaDeAplicacaoDeInsumosDTO.Aplicacao { IdEmpresa = 1, IdContaContabilEstoque = 10, IdContaContabilCusto = 20, IdCentroDeCusto = 5, Valor = 100m, QuantidadeTotal = 4m },
					new FichaDeAplicacaoDeInsumosDTO.Aplicacao { IdEmpresa = 1, IdContaContabilEstoque = 10, IdContaContabilCusto = 20, IdCentroDeCusto = 6, Valor = 50m },
					new FichaDeAplicacaoDeInsumosDTO.Aplicacao { IdEmpresa = 2, IdContaContabilEstoque = 11, IdContaContabilCusto = 21, Valor = 70m },
				}
			};

			var lancamentos = fabrica.Cria(ficha);

			// Applications are grouped into one entry per company: company 1 gets 100 + 50 = 150,
			// and company 2 gets 70.
			Assert.Equal(new[] { (1, 150m), (2, 70m) }, lancamentos.Select(l => (l.IdEmpresa, l.Valor.Value)));
			// Each company gets a single credit to its stock account. There is one cost debit per
			// application, so 100 and 50 stay separate even on the same account 20.
			Assert.Equal(new[] { (10, (decimal?)null, (decimal?)150m), (20, 100m, null), (20, 50m, null) }, Partidas(lancamentos[0]));

			ficha.Aplicacoes[2].IdContaContabilCusto = null;
			// An application without a cost account makes the whole call throw. No entry is
			// returned for the other companies.
			Assert.Equal("Para realizar esta operação é necessário definir a conta de custos no cadastro do grupo de estoque", Assert.Throws<Exception>(() => fabrica.Cria(ficha)).Message);
		}
	}
}
