/*
 * Exercises ItemDeEstoqueBO in three areas. The first is copying a DTO with its nested input,
 * fuel, farm and nutrient data. The second is building the SPED description-change record when the
 * name changes. The third is the change flags and SPED attributes derived from fiscal fields. The
 * SPED test mocks only the alteration list and the inclusion-transaction lookup that
 * DetectaAlteracaoSped reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.Servicos;
using Xunit;

namespace Domain.Tests.C5
{
	public class ItemDeEstoqueBOTests
	{
		[Fact]
		public void C5_52_Atualiza_copia_codigos_insumo_granjas_e_nutrientes()
		{
			// Id 4 is set first, because the child rows below are expected to carry it as
			// IdItemDeEstoque.
			var item = new ItemDeEstoqueBO { Id = 4 };

			item.Atualiza(new ItemDeEstoqueDTO { Nome = "Glifosato", CodigoNcm = "38089329", GTIN = "789", Cest = "1", IdTipo = 3, IdUnidade = 2, ControlarEstoquePorLote = true,
				CategoriaDeRacao = new ItemDeEstoqueDTO.CategoriaDeRacaoDTO { Id = 6 },
				InfoCombustivel = new ItemDeEstoqueDTO.InfoCombustivelDTO { CodigoAnp = "820101001", CodigoNuntec = 3 },
				InfoInsumo = new ItemDeEstoqueDTO.InfoInsumoDTO {
					PrincipiosAtivos = new List<ItemDeEstoqueDTO.InfoInsumoDTO.PrincipioAtivoDTO> { new ItemDeEstoqueDTO.InfoInsumoDTO.PrincipioAtivoDTO { Nome = "Glifosato", Concentracao = "480 g/L" } },
					IndicacoesDeUso = new List<ItemDeEstoqueDTO.InfoInsumoDTO.IndicacaoDeUsoDTO> { new ItemDeEstoqueDTO.InfoInsumoDTO.IndicacaoDeUsoDTO { IdCultura = 1, Carencia = 30, MaiorDose = 3m } } },
				GranjasConsumidoras = new List<ItemDeEstoqueDTO.GranjaConsumidora> { new ItemDeEstoqueDTO.GranjaConsumidora { IdGranja = 8 } },
				Nutrientes = new ItemDeEstoqueDTO.NutrientesDTO { PercN = 10m, PercK = 20m } });

			Assert.Equal(("Glifosato", "38089329", 6, true), (item.Nome, item.CodigoNcm, item.IdCategoriaDeRacao.Value, item.ControlarEstoquePorLote));
			Assert.Equal(("820101001", 3), (item.InfoCombustivel.CodigoAnp, item.InfoCombustivel.CodigoNuntec.Value));
			Assert.Equal("480 g/L", item.InfoInsumo.PrincipiosAtivos.Single().Concentracao);
			Assert.Equal((1, 30, 4), (item.InfoInsumo.IndicacoesDeUso.Single().IdCultura, item.InfoInsumo.IndicacoesDeUso.Single().Carencia.Value, item.InfoInsumo.IndicacoesDeUso.Single().IdItemDeEstoque));
			Assert.Equal((8, 4), (item.GranjasConsumidoras.Single().IdGranja, item.GranjasConsumidoras.Single().IdItemDeEstoque));
			Assert.Equal((10m, 20m), (item.Nutrientes.PercN, item.Nutrientes.PercK));
			Assert.True(item.IsMedicamento);

			// A DTO without the optional groups drops them: the input and nutrient data become
			// null and the farm list empties.
			item.Atualiza(new ItemDeEstoqueDTO { Nome = "Glifosato" });
			Assert.Null(item.InfoInsumo);
			Assert.Null(item.Nutrientes);
			Assert.Empty(item.GranjasConsumidoras);
		}

		[Fact]
		public void C5_53_DetectaAlteracaoSped_periodo_desde_a_ultima_alteracao_ou_inclusao()
		{
			var repo = Fakes.Repo();
			var alteracoes = repo.Sub(r => r.AlteracoesItensSped);
			alteracoes.Setup(a => a.ListaAlteracoes(4)).Returns(new List<AlteracaoItemSpedBO> {
				new AlteracaoItemSpedBO { DataAlteracao = Fakes.D(2023, 1, 5), DataFinal = Fakes.D(2023, 1, 5) },
				new AlteracaoItemSpedBO { DataAlteracao = Fakes.D(2024, 2, 9), DataFinal = Fakes.D(2024, 2, 9) } });
			repo.Sub(r => r.TransacoesRealizadas).Setup(t => t.Consulta("ITENS DE ESTOQUE", "INCLUSÃO", 4)).Returns(new TransacaoRealizadaBO { DataEHora = new DateTime(2022, 7, 1, 10, 30, 0) });
			// A 70-character name checks that the previous description is cut to 60 characters.
			var nomeLongo = new string('X', 70);
			var item = new ItemDeEstoqueBO { Id = 4, Nome = nomeLongo, Repositorio = repo.Object };

			// An unchanged name yields no alteration record.
			Assert.Null(item.DetectaAlteracaoSped(new ItemDeEstoqueDTO { Nome = nomeLongo }));
			var alteracao = item.DetectaAlteracaoSped(new ItemDeEstoqueDTO { Nome = "Novo" });
			// The period starts at the later of the two listed alterations and ends today, the day
			// the change is detected.
			Assert.Equal((Fakes.D(2024, 2, 9), DateTime.Today, DateTime.Today, new string('X', 60), 4), (alteracao.DataInicial, alteracao.DataFinal, alteracao.DataAlteracao, alteracao.DescricaoAnterior, alteracao.IdItemDeEstoque));

			alteracoes.Setup(a => a.ListaAlteracoes(4)).Returns(new List<AlteracaoItemSpedBO>());
			// With no earlier alteration, the start falls back to the inclusion transaction's day,
			// with its time of day dropped.
			Assert.Equal(Fakes.D(2022, 7, 1), item.DetectaAlteracaoSped(new ItemDeEstoqueDTO { Nome = "Novo" }).DataInicial);
		}

		[Fact]
		public void C5_54_detecta_alteracoes_fiscais_e_deriva_atributos_sped()
		{
			// Each fiscal field equals its Original twin, so nothing counts as changed yet.
			var item = new ItemDeEstoqueBO { CodigoNcm = "10059010", CodigoNcmOriginal = "10059010", GTIN = "1", GTINOriginal = "1", Cest = "A", CestOriginal = "A",
				CodigoExcecaoIpi = "01", CodigoExcecaoIpiOriginal = "01", OrigemMercadoria = "0", OrigemMercadoriaOriginal = "0", IdTipo = 2, CodigoSped = "04" };
			Assert.False(item.IsChanged);
			// The genre code here matches the NCM's first two digits.
			Assert.Equal("10", item.CodigoGeneroSped);
			Assert.Same(TipoDeEstoqueVO.Combustivel, item.Tipo);
			Assert.Same(TipoSpedDeProdutoVO.ProdutoAcabado, item.TipoSped);
			Assert.False(item.IsMedicamento);

			item.OrigemMercadoria = "1";
			// Changing OrigemMercadoria raises only its own flag plus the overall IsChanged.
			Assert.True(item.IsOrigemMercadoriaChanged && item.IsChanged && !item.IsCestChanged);
			item.GTIN = "2";
			item.CodigoNcm = null;
			Assert.True(item.IsGtinChanged && item.IsCodigoNcmChanged);
			// Without an NCM the genre code becomes empty.
			Assert.Equal("", item.CodigoGeneroSped);

			var repo = Fakes.Repo();
			repo.Sub(r => r.ServicosISS).Setup(s => s.Consulta(9)).Returns(new ServicoISSBO());
			item.Repositorio = repo.Object;
			item.IdServicoISS = 9;
			// Once the item is linked to an existing ISS service, the genre code becomes 00 even
			// though the NCM is missing.
			Assert.Equal("00", item.CodigoGeneroSped);
		}
	}
}
