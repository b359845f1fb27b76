/*
 * Exercises NotaFiscalDeCompraBO, the supplier invoice, on both its stock and its accounting side.
 * The tests cover returned sales entering stock at the cost of the original outgoing movements,
 * and stock exits for transfers between warehouses. They also cover the journal entry for a
 * purchase split by item destination, and the reversal of cost of goods sold per business unit.
 * Repo mocks the supplier, items, units, stock group and CMV account. Nota adds two referenced
 * sale notes on top of that, and Compra adds a stock item and a consumption item. Several tests
 * replace mock setups midway to reach the error paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C4a
{
	public class NotaFiscalDeCompraBOTests
	{
		/// <summary>Fornecedor 9 "Acme" (conta 45), itens 1 "Soja" e 2 "Milho" em KG (unidade 5; 6 = saca de 60), grupo com conta 91, CMV 90.</summary>
		static Mock<IRepositorio> Repo()
		{
			var repo = Fakes.RepoDeValidacao(true, Fakes.Conta(45), Fakes.Conta(90, "CMV", "CUSTOS DOS PRODUTOS VENDIDOS"), Fakes.Conta(91), Fakes.Conta(30, "Manutenção"));
			repo.Setup(r => r.ClientesFornecedores.Consulta(9)).Returns(new ClienteFornecedorBO { Id = 9, Nome = "Acme", IdContaFornecedor = 45 });
			repo.Setup(r => r.ItensDeEstoque.Consulta(1)).Returns(new ItemDeEstoqueBO { Id = 1, Nome = "Soja", IdUnidade = 5, IdGrupo = 4 });
			repo.Setup(r => r.ItensDeEstoque.Consulta(2)).Returns(new ItemDeEstoqueBO { Id = 2, Nome = "Milho", IdUnidade = 5, IdGrupo = 4 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(4)).Returns(new GrupoDeEstoqueBO { IdContaContabil = 91 });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(5)).Returns(new UnidadeDeMedidaBO { Id = 5, Abreviatura = "KG", Multiplo = 1 });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(6)).Returns(new UnidadeDeMedidaBO { Id = 6, Abreviatura = "SC", IdUnidadeBasica = 5, Multiplo = 60 });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CMV")).Returns(Fakes.Conta(90));
			repo.Setup(r => r.LancamentosContabeis.Consulta("NotaFiscalDeFornecedor", 60)).Returns((LancamentoContabilBO)null);
			return repo;
		}

		static NotaFiscalDeCompraBO Nota(Mock<IRepositorio> repo)
		{
			// The series keeps its trailing space, and the expected document text "NF 1234/1 "
			// keeps it too.
			var nota = new NotaFiscalDeCompraBO { Id = 60, Repositorio = repo.Object, NumeroNotaFiscal = 1234, SerieNotaFiscal = "1 ", IdFornecedor = 9, IdEmpresa = 1, IdAnoAgricola = 2,
				DataDeEntrada = new DateTime(2024, 3, 12), ValorLiquido = 1000, Observacao = "obs" };
			// The second referenced note has no Id. The ListaMovimentos mock in the first test
			// matches only the sequence {40}, so only the filled reference must reach that query.
			nota.AdicionaNotasReferenciadas(new[] { new NotaFiscalDeCompraBO.NotaReferenciada { IdNotaDeSaidaReferenciada = 40 }, new NotaFiscalDeCompraBO.NotaReferenciada() });
			return nota;
		}

		static NotaFiscalDeCompraBO.Item Item(int idItem, int idUnidade, decimal quantidade, decimal valorLiquido) =>
			new NotaFiscalDeCompraBO.Item { IdItem = idItem, IdUnidade = idUnidade, Quantidade = quantidade, ValorLiquido = valorLiquido, Especificacoes = "Grão " + idItem };

		/// <summary>
		/// For item 1 the outgoing movements hold 200 + 130 = 330 over 100 + 50 = 150 kg, that is
		/// 2.2 per kg. Item 2 has a single movement.
		/// </summary>
		static List<MovimentoDeEstoqueBO> MovimentosDaSaida() => new List<MovimentoDeEstoqueBO>
		{
			new MovimentoDeEstoqueBO { IdItem = 1, Valor = 200, Quantidade = 100 }, new MovimentoDeEstoqueBO { IdItem = 1, Valor = 130, Quantidade = 50 }, new MovimentoDeEstoqueBO { IdItem = 2, Valor = 999, Quantidade = 1 }
		};

		[Fact]
		public void C4_22_devolucao_entra_no_estoque_ao_custo_da_saida()
		{
			var repo = Repo();
			repo.Setup(r => r.MovimentosDeEstoque.ListaMovimentos("Nota Fiscal de Saída", It.Is<IEnumerable<int>>(ids => ids.SequenceEqual(new[] { 40 })))).Returns(MovimentosDaSaida());
			var nota = Nota(repo);
			var item = Item(1, 6, 2, 500);
			item.IdLocalDeArmazenagem = 3;
			nota.AdicionaItem(item);
			// This line has no storage location, so it produces no return movement.
			nota.AdicionaItem(Item(2, 5, 1, 10));

			// Only item 1 has a storage location. Its 2 SC at 60 kg each become 120 KG, valued at
			// the outgoing cost of 2.2 per kg, so 120 × 2.2 = 264. NumeroDeVolumes stays 2 in unit
			// 6, with base unit 5.
			var movimento = Assert.Single(nota.GeraMovimentosDeDevolucaoParaEstoque(5));

			Assert.Equal(new object[] { 120m, 2m, 60m, 2.2m, 264m, "ENTRADA", 5, 3, 6, 5 },
				new object[] { movimento.Quantidade, movimento.NumeroDeVolumes, movimento.Multiplo, movimento.CustoMedio, movimento.Valor, movimento.Natureza, movimento.IdUsuario, movimento.IdLocal, movimento.IdUnidadeDeVolume, movimento.IdUnidadeDeMedida });
			// The supplier name appears uppercased in the history, while the item name keeps its
			// case.
			Assert.Equal("DEVOLUÇÃO DE VENDA DE Soja A ACME", movimento.Historico);
			Assert.Equal("NF 1234/1 ", movimento.NumeroDocumento);
			Assert.Equal(new object[] { "NotaFiscalDeFornecedor", 60, new DateTime(2024, 3, 12) }, new object[] { movimento.Origem, movimento.IdOrigem, movimento.DataReferencia });

			var semSaida = Item(2, 5, 1, 10);
			semSaida.IdLocalDeArmazenagem = 3;
			nota.AdicionaItem(semSaida);
			// This setup replaces the earlier one and returns only item 1's movements. The item 2
			// line, which now has a location, therefore has no outgoing cost, and the error names
			// Milho.
			repo.Setup(r => r.MovimentosDeEstoque.ListaMovimentos("Nota Fiscal de Saída", It.IsAny<IEnumerable<int>>())).Returns(MovimentosDaSaida().Take(2).ToList());
			Assert.Equal("Movimentos de saída de Milho não encontrados!", Assert.Throws<Exception>(() => nota.GeraMovimentosDeDevolucaoParaEstoque(5)).Message);
		}

		[Fact]
		public void C4_23_saidas_por_transferencia_entre_armazens()
		{
			var nota = Nota(Repo());
			var item = Item(1, 6, 3, 900);
			item.IdLocalDeArmazenagemDeOrigem = 7;
			nota.AdicionaItem(item);
			nota.AdicionaItem(Item(2, 5, 1, 10));

			// Only item 1 has an origin warehouse (7). Its 3 SC make 180 KG, and the value 900
			// over 180 gives an average cost of 5. The item 2 line yields no exit.
			var saida = Assert.Single(nota.GeraSaidasDeEstoque());

			Assert.Equal(new object[] { 180m, 5m, 900m, 7, "SAIDA", "NF 1234", 5, "SAÍDA POR TRANSFERÊNCIA, NF 1234/1" },
				new object[] { saida.Quantidade, saida.CustoMedio, saida.Valor, saida.IdLocal, saida.Natureza, saida.NumeroDocumento, saida.IdUsuario, saida.Historico });

			item.IdItem = null;
			// With no stock item the error identifies the line by its Especificacoes text.
			Assert.Equal("Item de estoque não informado para Grão 1!", Assert.Throws<Exception>(() => nota.GeraSaidasDeEstoque()).Message);
		}

		/// <summary>
		/// The line values 600 + 400 match the note's ValorLiquido of 1000. The consumption line
		/// has quantity 0 and is fully classified to account 30.
		/// </summary>
		static NotaFiscalDeCompraBO Compra(Mock<IRepositorio> repo)
		{
			var nota = Nota(repo);
			nota.IdTipoDeEntrada = 1;
			var estoque = Item(1, 5, 10, 600);
			estoque.Destino = "Estoque";
			var consumo = Item(2, 5, 0, 400);
			consumo.Destino = "Consumo";
			consumo.ClassificacaoContabil = new ClassificacaoContabilDTO { ValorTotal = 400, Itens = new List<ClassificacaoContabilDTO.Item> { new ClassificacaoContabilDTO.Item { IdContaContabil = 30, Valor = 400 } } };
			nota.AdicionaItem(estoque);
			nota.AdicionaItem(consumo);
			repo.Setup(r => r.IntegracoesDeNotasFiscaisDeFornecedores.ListaIntegracoesDaNota(60)).Returns(new List<IntegracaoDeNotaFiscalDeFornecedorBO> { new IntegracaoDeNotaFiscalDeFornecedorBO { TipoDeIntegracao = "LANCAMENTO CONTABIL" } });
			return nota;
		}

		[Fact]
		public void C4_24_contabiliza_compra_estoque_e_consumo_contra_fornecedor_e_salva_integracao()
		{
			var repo = Repo();
			var nota = Compra(repo);

			// Under Fakes.EmPtBrR the number 1234 is expected as "1.234" in both the document
			// number and the history.
			var lc = Fakes.EmPtBrR(() => nota.ContabilizaNota(5));

			Assert.Equal(new object[] { "NotaFiscalDeFornecedor", "1.234", "NF 1.234", 1000m, false }, new object[] { lc.Origem, lc.NumeroDocumento, lc.Historico, lc.Valor, lc.IsPrevisao });
			// The consumption classification is debited first (30: 400), then the stock line goes
			// to its group's account (91: 600). The supplier account 45 is credited the whole 1000
			// for supplier 9.
			Assert.Equal(new[] { 30, 91 }, lc.Debitos.Select(d => d.IdContaContabil));
			Assert.Equal(new decimal?[] { 400, 600 }, lc.Debitos.Select(d => d.ValorDebito));
			Assert.Equal(new[] { "DE GRÃO 2", "10 KG DE GRÃO 1" }, lc.Debitos.Select(d => d.Historico));
			Assert.Equal(new object[] { 45, 9, 1000m }, new object[] { lc.Creditos.Single().IdContaContabil, lc.Creditos.Single().IdClienteFornecedor, lc.Creditos.Single().ValorCredito });
			// The integration saved for the note must carry the entry's value of 1000.
			repo.Verify(r => r.IntegracoesDeNotasFiscaisDeFornecedores.SalvaIntegracao(It.Is<IntegracaoDeNotaFiscalDeFornecedorBO>(i => i.Valor == 1000)));

			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("CONTA_CONTABIL_ICMS_A_RECUPERAR")).Returns(92);
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR")).Returns(Fakes.Conta(92));
			repo.Setup(r => r.ContasContabeis.ConsultaConta(92)).Returns(Fakes.Conta(92));
			var comIcms = Compra(repo);
			var consumo = comIcms.Itens[1];
			(consumo.ValorIcms, consumo.GeraCreditoIcms) = (24.5m, true);
			consumo.ClassificacaoContabil.Itens = new List<ClassificacaoContabilDTO.Item> { new ClassificacaoContabilDTO.Item { IdContaContabil = 30, Valor = 200 }, new ClassificacaoContabilDTO.Item { IdContaContabil = 30, Valor = 200 } };
			// With an ICMS credit of 24.5 on the consumption line, its base 400 − 24.5 = 375.5 is
			// split over the two classification lines of 200 each, giving 187.75 apiece. The ICMS
			// itself is debited last, and the debits still total 187.75 × 2 + 600 + 24.5 = 1000.
			Assert.Equal(new decimal?[] { 187.75m, 187.75m, 600, 24.5m }, Fakes.EmPtBrR(() => comIcms.ContabilizaNota(5)).Debitos.Select(d => d.ValorDebito));
		}

		[Fact]
		public void C4_24_contabilizacao_incompleta_da_null_ou_erro_conforme_permissao()
		{
			var repo = Repo();
			var nota = Compra(repo);
			// The note now exceeds its lines by 100, so the entry cannot cover the whole value.
			nota.ValorLiquido = 1100;
			repo.Setup(r => r.Usuarios.Consulta(5)).Returns(new UsuarioBO { IdPerfil = 6 });

			// User 5 has profile 6 and lacks functionality 223, so the incomplete entry comes back
			// as null. Once that permission exists, the same call throws instead.
			Assert.Null(nota.ContabilizaNota(5));

			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(6, 223)).Returns(new PermissaoPorFuncionalidadeBO());
			Assert.Equal("Contabilização incompleta!", Assert.Throws<Exception>(() => nota.ContabilizaNota(5)).Message);
		}

		[Fact]
		public void C4_25_estorna_cmv_por_unidade_de_negocio_das_notas_de_saida()
		{
			var repo = Repo();
			var saida = new NotaFiscalDeSaidaBO();
			// Item 1 is sold for 300 to business unit 8, 100 to unit 9 and 70 with no unit. Item 2
			// is sold for 50 to unit 9.
			saida.AdicionaItens(new[]
			{
				new NotaFiscalDeSaidaBO.Item { IdItem = 1, ValorTotal = 300, CodificacaoDoCredito = new CodificacaoContabilBO { IdUnidadeDeNegocio = 8 } },
				new NotaFiscalDeSaidaBO.Item { IdItem = 1, ValorTotal = 100, CodificacaoDoCredito = new CodificacaoContabilBO { IdUnidadeDeNegocio = 9 } },
				new NotaFiscalDeSaidaBO.Item { IdItem = 2, ValorTotal = 50, CodificacaoDoCredito = new CodificacaoContabilBO { IdUnidadeDeNegocio = 9 } },
				new NotaFiscalDeSaidaBO.Item { IdItem = 1, ValorTotal = 70, CodificacaoDoCredito = new CodificacaoContabilBO() }
			});
			repo.Setup(r => r.NotasFiscaisDeSaida.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaFiscalDeSaidaBO> { saida });
			var nota = Nota(repo);
			var movimentos = new[] { new MovimentoDeEstoqueBO { Repositorio = repo.Object, IdItem = 1, Valor = 264 }, new MovimentoDeEstoqueBO { Repositorio = repo.Object, IdItem = 2, Valor = 10 } };

			// The debit to group account 91 is 264 + 10 = 274. Item 1's 264 is split 300:100,
			// leaving out the 70 without a unit: 198 to unit 8 and 66 to unit 9. Item 2's 10 goes
			// wholly to unit 9, giving 66 + 10 = 76. Every credit goes to the CMV account 90.
			var lc = nota.ContabilizaDevolucaoParaEstoque(movimentos);

			Assert.Equal(new object[] { "NotaFiscalDeFornecedorDevolucaoDeVenda", "DEVOLUÇÃO DE VENDA A Acme obs", 274m }, new object[] { lc.Origem, lc.Historico, lc.Valor });
			Assert.Equal(new object[] { 91, 274m }, new object[] { lc.Debitos.Single().IdContaContabil, lc.Debitos.Single().ValorDebito });
			Assert.Equal(new int?[] { 8, 9 }, lc.Creditos.Select(c => c.IdUnidadeDeNegocios));
			Assert.Equal(new decimal?[] { 198, 76 }, lc.Creditos.Select(c => c.ValorCredito));
			Assert.All(lc.Creditos, c => Assert.Equal(90, c.IdContaContabil));

			repo.Setup(r => r.NotasFiscaisDeSaida.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaFiscalDeSaidaBO>());
			// An empty result from the repository and a note with no references fail with
			// different messages.
			Assert.Equal("Notas fiscais de saída referenciadas não encontradas!", Assert.Throws<Exception>(() => nota.ContabilizaDevolucaoParaEstoque(movimentos)).Message);
			nota.RemoveNotasReferenciadas();
			Assert.Equal("Notas fiscais de saída referenciadas não informadas!", Assert.Throws<Exception>(() => nota.ContabilizaDevolucaoParaEstoque(movimentos)).Message);
		}

		[Fact]
		public void C4_25_estorno_do_cmv_arredonda_cada_unidade_de_negocio_a_centavos()
		{
			var repo = Repo();
			var saida = new NotaFiscalDeSaidaBO();
			saida.AdicionaItens(new[] { 70000m, 20000m }.Select((v, i) => new NotaFiscalDeSaidaBO.Item { IdItem = 1, ValorTotal = v, CodificacaoDoCredito = new CodificacaoContabilBO { IdUnidadeDeNegocio = 8 + i } }));
			repo.Setup(r => r.NotasFiscaisDeSaida.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaFiscalDeSaidaBO> { saida });

			var lc = Nota(repo).ContabilizaDevolucaoParaEstoque(new[] { new MovimentoDeEstoqueBO { Repositorio = repo.Object, IdItem = 1, Valor = 9150 } });

			// 9150 × 70000 / 90000 = 7116.666… rounds to 7116.67, and 9150 × 20000 / 90000 =
			// 2033.333… rounds to 2033.33. The two credits still sum to 9150.
			Assert.Equal(new[] { "8:7116.67", "9:2033.33" }, lc.Creditos.Select(c => c.IdUnidadeDeNegocios + ":" + c.ValorCredito));
		}
	}
}
