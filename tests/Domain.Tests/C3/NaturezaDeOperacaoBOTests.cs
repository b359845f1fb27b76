/*
 * Tests NaturezaDeOperacaoBO. Atualiza rebuilds the retention, accounting-rule and IBS/CBS lists
 * from the DTO, and each child follows the parent's Id. ObtemRegraDeContabilizacao chooses a rule
 * for a stock item. The agricultural NF-e data is also checked for conversion to its DTO.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.Vendas;
using Xunit;
using Regra = Domain.Vendas.NaturezaDeOperacaoBO.RegraDeContabilizacaoBO;

namespace Domain.Tests.C3
{
	public class NaturezaDeOperacaoBOTests
	{
		[Fact]
		public void C3_15_atualiza_natureza_e_refaz_listas_filhas()
		{
			var dto = new NaturezaDeOperacaoDTO
			{
				Nome = "VENDA", Cfop = 5101, CstIcms = "00", AliquotaIcms = 12m,
				Retencoes = new List<NaturezaDeOperacaoDTO.Retencao> { new NaturezaDeOperacaoDTO.Retencao { Nome = "FUNRURAL", Percentagem = 1.5m, ContaDebito = new ContaContabilDTO { Id = 70 } } },
				RegrasDeContabilizacao = new List<NaturezaDeOperacaoDTO.RegraDeContabilizacao>
				{
					new NaturezaDeOperacaoDTO.RegraDeContabilizacao { Produto = new ItemDeEstoqueDTO { Id = 8 }, ContaDebitoDoValorDaOperacao = new ContaContabilDTO { Id = 71 } },
					new NaturezaDeOperacaoDTO.RegraDeContabilizacao { GrupoDeEstoque = new GrupoDeEstoqueDTO { Id = 3 } },
				},
				ParametrosIbsCbs = new List<NaturezaDeOperacaoDTO.ParametroIbsCbs> { new NaturezaDeOperacaoDTO.ParametroIbsCbs { SituacaoTributaria = new SituacaoTributariaDTO { Id = 4 }, ClasseTributaria = new ClasseTributariaDTO { Id = 5 } } },
			};
			var natureza = new NaturezaDeOperacaoBO();
			natureza.Atualiza(dto);
			// The second update still leaves one retention, two rules and one IBS/CBS row, so the
			// lists are cleared before being refilled.
			natureza.Atualiza(dto);

			Assert.Equal(5101, natureza.Cfop);
			Assert.Equal(12m, natureza.AliquotaIcms);
			// Child rows keep only ids taken from the nested DTOs, such as debit account 70.
			Assert.Equal(70, Assert.Single(natureza.Retencoes).IdContaDebito);
			Assert.Equal(2, natureza.RegrasDeContabilizacao.Count);
			Assert.Equal(71, natureza.RegrasDeContabilizacao[0].IdContaDebitoDoValorDaOperacao);
			// A rule given only a group keeps a null product id.
			Assert.Null(natureza.RegrasDeContabilizacao[1].IdProduto);
			var ibsCbs = Assert.Single(natureza.QuadroDeIbsCbs);
			Assert.Equal(5, ibsCbs.IdClasseTributaria);
			// Changing the parent Id afterwards updates every child list.
			natureza.Id = 9;
			Assert.Equal(9, natureza.Retencoes[0].IdNaturezaDeOperacao);
			Assert.Equal(9, natureza.RegrasDeContabilizacao[1].IdNaturezaDeOperacao);
			Assert.Equal(9, ibsCbs.IdNaturezaDeOperacao);
		}

		/// <summary>
		/// A product match wins over a group match. An item matching neither gets null even though
		/// a general rule exists. The general rule is returned only when there is no item, which is
		/// the (0, 0) case.
		/// </summary>
		[Theory]
		[InlineData(8, 3, "produto")]
		[InlineData(1, 3, "grupo")]
		[InlineData(1, 4, null)]
		[InlineData(0, 0, "geral")]
		public void C3_16_regra_por_produto_senao_grupo_e_geral_sem_item(int idProduto, int idGrupo, string esperada)
		{
			var natureza = new NaturezaDeOperacaoBO();
			var regras = new Dictionary<string, Regra>
			{
				["geral"] = new Regra(),
				["grupo"] = new Regra { IdGrupoDeEstoque = 3 },
				["produto"] = new Regra { IdProduto = 8 },
			};
			natureza.AdicionaRegrasDeContabilizacao(regras.Values);
			// Product id 0 stands for calling with a null item.
			var item = idProduto == 0 ? null : new ItemDeEstoqueBO { Id = idProduto, IdGrupo = idGrupo };

			var regra = natureza.ObtemRegraDeContabilizacao(item);

			// Assert.Same checks that the registered rule object itself is returned, not a copy.
			Assert.Same(esperada == null ? null : regras[esperada], regra);
		}

		[Fact]
		public void C3_17_dados_agropecuarios_para_dto()
		{
			var dados = new NotaFiscalDeSaidaBO.DadosAgropecuariosNFeBO
			{
				Tipo = "GTA",
				GuiaDeTransito = new NotaFiscalDeSaidaBO.DadosAgropecuariosNFeBO.GuiaDeTransitoBO { Tipo = 1, UFDeEmissao = "MT", Serie = "A", Numero = "123" },
				Defensivos = new List<NotaFiscalDeSaidaBO.DadosAgropecuariosNFeBO.DefensivoBO> { new NotaFiscalDeSaidaBO.DadosAgropecuariosNFeBO.DefensivoBO { NumeroDoReceituario = "R9", CpfDoResponsavel = "111" } },
			};

			var dto = dados.ToDTO();

			Assert.Equal("GTA", dto.Tipo);
			Assert.Equal("MT", dto.GuiaDeTransito.UFDeEmissao);
			Assert.Equal("123", dto.GuiaDeTransito.Numero);
			Assert.Equal("R9", Assert.Single(dto.Defensivos).NumeroDoReceituario);
			// Unset nested data stays null in the DTO rather than becoming empty objects.
			var vazio = new NotaFiscalDeSaidaBO.DadosAgropecuariosNFeBO().ToDTO();
			Assert.Null(vazio.GuiaDeTransito);
			Assert.Null(vazio.Defensivos);
		}
	}
}
