/*
 * Checks the round trip that moves repeated names out of list items and into lookup lists keyed by
 * number, then puts them back. Normalize fills the lookups and sets each item's key property.
 * Denormalize reads the keys and restores the names. The checks cover numbering order, nulls,
 * unknown keys, deduplication and accounts that share a name.
 */
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.normalizer;
using Xunit;

namespace Domain.Tests
{
	public class NormalizerTests
	{
		[Fact]
		public void C3_61_Normalize_numera_cada_valor_distinto_e_Denormalize_ignora_chaves_vazias_ou_desconhecidas()
		{
			var itens = new[] { "Santa Rita", "Boa Vista", "Santa Rita", null }
				.Select(n => new PluviometrosDTO.Pluviometro { NomeDaFazenda = n }).ToList();

			// The arguments name the value property and the key property to fill; the result is
			// the list of distinct values with their assigned ids.
			var fazendas = new Normalizer<PluviometrosDTO.Pluviometro>(itens).Normalize("NomeDaFazenda", "NomeDaFazendaKey");

			// Ids start at 1 and follow the order of first appearance; the repeated "Santa Rita"
			// keeps id 1.
			Assert.Equal(new[] { "1:Santa Rita", "2:Boa Vista" }, fazendas.Select(f => f.Id + ":" + f.Nome));
			// The null name is not added to the list, and its item's key stays null.
			Assert.Equal(new int?[] { 1, 2, 1, null }, itens.Select(i => i.NomeDaFazendaKey));

			var recebidos = new int?[] { 2, 0, 9, null }.Select(k => new PluviometrosDTO.Pluviometro { NomeDaFazendaKey = k }).ToList();
			new Normalizer<PluviometrosDTO.Pluviometro>(recebidos).Denormalize(fazendas, "NomeDaFazenda", "NomeDaFazendaKey");

			// Only key 2 matches; keys 0 and 9 are unknown and null has no match, so those names
			// stay null and no exception is thrown.
			Assert.Equal(new[] { "Boa Vista", null, null, null }, recebidos.Select(r => r.NomeDaFazenda));
		}

		[Fact]
		public void C3_62_depreciacoes_vao_para_listas_sem_repeticao_e_voltam_aos_itens()
		{
			var dto = new DepreciacoesDTO { Itens = new List<DepreciacaoDTO> {
				new DepreciacaoDTO { IdEmpresa = 1, NomeDaEmpresa = "Agro", IdCategoria = 4, NomeDaCategoria = "Tratores", IdUnidadeDeNegocio = 6, NomeDaUnidadeDeNegocio = "Soja",
					IdContaContabilImobilizado = 10, CodigoReduzidoDaContaContabilImobilizado = 110, ClassificacaoDaContaContabilImobilizado = "1.2.1", NomeDaContaContabilImobilizado = "Máquinas",
					IdContaContabilDepreciacao = 20, CodigoReduzidoDaContaContabilDepreciacao = 220, ClassificacaoDaContaContabilDepreciacao = "1.2.9", NomeDaContaContabilDepreciacao = "Depr. acumulada",
					IdCentroDeCustoDepreciacao = 30, NomeDoCentroDeCustoDepreciacao = "Oficina" },
				new DepreciacaoDTO { IdEmpresa = 1, NomeDaEmpresa = "Agro", IdCategoria = 5, NomeDaCategoria = "Galpões", IdContaContabilImobilizado = 10,
					CodigoReduzidoDaContaContabilImobilizado = 110, ClassificacaoDaContaContabilImobilizado = "1.2.1", NomeDaContaContabilImobilizado = "Máquinas" } } };

			dto.Normalize();

			Assert.Single(dto.Empresas);
			Assert.Equal(2, dto.Categorias.Count);
			Assert.Single(dto.UnidadesDeNegocio);
			// Both items share imobilizado account 10, which is listed once; the depreciation
			// account 20 joins the same account list.
			Assert.Equal(new[] { 10, 20 }, dto.ContasContabeis.Select(c => c.Id));
			Assert.Single(dto.CentrosDeCustos);

			// Names and codes are wiped, so the values checked next can only have come back
			// through the keys.
			foreach (var d in dto.Itens)
			{
				d.NomeDaEmpresa = d.NomeDaCategoria = d.NomeDaUnidadeDeNegocio = d.NomeDaContaContabilImobilizado = d.ClassificacaoDaContaContabilDepreciacao = d.NomeDoCentroDeCustoDepreciacao = null;
				d.CodigoReduzidoDaContaContabilImobilizado = 0;
				d.CodigoReduzidoDaContaContabilDepreciacao = null;
			}
			dto.Denormalize();

			// The second item had no business unit, depreciation account or cost center, so those
			// come back empty, while its depreciation code comes back as 0.
			Assert.Equal(new[] { "Agro|Tratores|Soja|110|Máquinas|220|1.2.9|Oficina", "Agro|Galpões||110|Máquinas|0||" }, dto.Itens.Select(d => string.Join("|", d.NomeDaEmpresa, d.NomeDaCategoria,
				d.NomeDaUnidadeDeNegocio, d.CodigoReduzidoDaContaContabilImobilizado, d.NomeDaContaContabilImobilizado, d.CodigoReduzidoDaContaContabilDepreciacao, d.ClassificacaoDaContaContabilDepreciacao, d.NomeDoCentroDeCustoDepreciacao)));
		}

		[Fact]
		public void C3_62_log_contabil_ida_e_volta_repoe_os_nomes_pelas_chaves()
		{
			var log = new LogContabilDTO { Itens = new List<LogContabilDTO.Item> {
				new LogContabilDTO.Item { Classificacao = "1.1.1", NomeDaConta = "Caixa", NomeDaEmpresa = "Agro", NomeDoCentroDeCusto = "Sede", NomeDaUnidadeDeNegocio = "Milho", Origem = "NF" },
				new LogContabilDTO.Item { Classificacao = "2.1.1", NomeDaConta = "Fornecedores", NomeDaEmpresa = "Agro", Origem = "Manual" } } };

			log.Normalize();
			foreach (var item in log.Itens)
				item.Classificacao = item.NomeDaConta = item.NomeDaEmpresa = item.NomeDoCentroDeCusto = item.NomeDaUnidadeDeNegocio = item.Origem = null;
			log.Denormalize();

			// Both items name the company "Agro", so a single company is listed.
			Assert.Single(log.Empresas);
			Assert.Equal(new[] { "1.1.1|Caixa|Agro|Sede|Milho|NF", "2.1.1|Fornecedores|Agro|||Manual" },
				log.Itens.Select(i => string.Join("|", i.Classificacao, i.NomeDaConta, i.NomeDaEmpresa, i.NomeDoCentroDeCusto, i.NomeDaUnidadeDeNegocio, i.Origem)));
		}

		[Fact]
		public void C3_62_log_contabil_ida_e_volta_repoe_classificacao_e_nome_de_cada_conta()
		{
			// Two different accounts share the name "JUROS", under 3.1.1 and 4.1.1.
			var log = new LogContabilDTO { Itens = new[] { "3.1.1 JUROS", "2.1.1 FORNECEDORES", "4.1.1 JUROS" }
				.Select(c => new LogContabilDTO.Item { Classificacao = c.Split(' ')[0], NomeDaConta = c.Split(' ')[1] }).ToList() };

			log.Normalize();
			foreach (var item in log.Itens)
				item.Classificacao = item.NomeDaConta = null;
			log.Denormalize();

			// Each item gets back its own classification and name, so the account key tells apart
			// accounts that share a name.
			Assert.Equal(new[] { "3.1.1 JUROS", "2.1.1 FORNECEDORES", "4.1.1 JUROS" }, log.Itens.Select(i => i.Classificacao + " " + i.NomeDaConta));
		}
	}
}
