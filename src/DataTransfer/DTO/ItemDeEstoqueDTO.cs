/*
 * Describes one stock item: identification and tax code strings, several behavior flags, keys to
 * group, type and unit, and optional nested blocks. InfoCombustivel, InfoInsumo, Nutrientes and
 * CategoriaDeRacao are references that may each be null. UnidadeDeMedida sits beside IdUnidade,
 * and nothing here keeps the two in agreement. GranjaConsumidora, IndicacaoDeUsoDTO,
 * PrincipioAtivoDTO and NutrientesDTO each repeat IdItemDeEstoque as a back-reference to the
 * parent Id.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ItemDeEstoqueDTO
	{
		/// <summary>
		/// Null means no rate was given, which is different from an explicit 0.
		/// </summary>
		public decimal? AliquotaIcms { get; set; }
		public string Aplicacao { get; set; }
		public bool Ativo { get; set; }
		/// <summary>
		/// Carries only an Id; wrapping it in a class lets the whole reference be null.
		/// </summary>
		public CategoriaDeRacaoDTO CategoriaDeRacao { get; set; }
		public string Cest { get; set; }
		public string Codigo { get; set; }
		public string CodigoExcecaoIpi { get; set; }
		public string CodigoNcm { get; set; }
		public string CodigoSped { get; set; }
		public bool ControlarEstoquePorLote { get; set; }
		public bool DeduzirDescontos { get; set; }
		/// <summary>
		/// Nullable, so an item can have no minimum at all, which is different from a minimum of 0.
		/// </summary>
		public decimal? EstoqueMinimo { get; set; }
		public bool ExigeRequisicao { get; set; }
		public string GTIN { get; set; }
		/// <summary>
		/// Null until assigned, so code that loops over it must handle null as well as an empty
		/// list.
		/// </summary>
		public List<GranjaConsumidora> GranjasConsumidoras { get; set; }
		public int Id { get; set; }
		public int? IdClasseDeIngrediente { get; set; }
		public int? IdCultura { get; set; }
		public int IdGrupo { get; set; }
		public int? IdServicoISS { get; set; }
		public int IdTipo { get; set; }
		public int IdUnidade { get; set; }
		/// <summary>
		/// An optional second unit, beside the required IdUnidade.
		/// </summary>
		public int? IdUnidadeDeMedidaTributavel { get; set; }
		public InfoCombustivelDTO InfoCombustivel { get; set; }
		public InfoInsumoDTO InfoInsumo { get; set; }
		public bool IsIncideIS { get; set; }
		public string Nome { get; set; }
		public NutrientesDTO Nutrientes { get; set; }
		public string OrigemMercadoria { get; set; }
		/// <summary>
		/// The two flags are stored independently; nothing here forbids PesagemObrigatoria being
		/// true while PesagemHabilitada is false.
		/// </summary>
		public bool PesagemHabilitada { get; set; }
		public bool PesagemObrigatoria { get; set; }
		/// <summary>
		/// Non-nullable, so 0 serves both as the unset value and as a real zero price.
		/// </summary>
		public decimal PrecoReferenciaDescontoFrete { get; set; }
		public string ReferenciaAlternativa { get; set; }
		public byte[] TimeStamp { get; set; }
		public UnidadeDeMedidaDTO UnidadeDeMedida { get; set; }

		public class CategoriaDeRacaoDTO
		{
			public int Id { get; set; }
		}

		public class GranjaConsumidora
		{
			public int Id { get; set; }
			public int IdGranja { get; set; }
			public int IdItemDeEstoque { get; set; }
		}

		public class InfoCombustivelDTO
		{
			/// <summary>
			/// A required decimal inside an optional block, so it only has a value when
			/// InfoCombustivel is set.
			/// </summary>
			public decimal AliquotaIcmsAdRem { get; set; }
			public string CodigoAnp { get; set; }
			public int? CodigoNuntec { get; set; }
			public string NomeAnp { get; set; }
		}

		public class InfoInsumoDTO
		{
			/// <summary>
			/// Both lists stay null until assigned.
			/// </summary>
			public List<IndicacaoDeUsoDTO> IndicacoesDeUso { get; set; }
			public List<PrincipioAtivoDTO> PrincipiosAtivos { get; set; }

			public class IndicacaoDeUsoDTO
			{
				/// <summary>
				/// Carencia, IntervaloEntreAplicacoes, MaximoDeAplicacoes and the dose bounds are
				/// nullable; MenorDose and MaiorDose are not compared with each other here.
				/// </summary>
				public int? Carencia { get; set; }
				public int Id { get; set; }
				public int IdCultura { get; set; }
				public int IdItemDeEstoque { get; set; }
				public int? IntervaloEntreAplicacoes { get; set; }
				public decimal? MaiorDose { get; set; }
				public int? MaximoDeAplicacoes { get; set; }
				public decimal? MenorDose { get; set; }
				public string NomeCientificoDoAlvoBiologico { get; set; }
				public string NomeComumDoAlvoBiologico { get; set; }
				public int? UnidadeDeDosagem { get; set; }
				public int? VolumeDeCalda { get; set; }
			}

			public class PrincipioAtivoDTO
			{
				/// <summary>
				/// Concentracao is free text, not a number.
				/// </summary>
				public string Concentracao { get; set; }
				public int Id { get; set; }
				public int IdItemDeEstoque { get; set; }
				public string Nome { get; set; }
			}
		}

		/// <summary>
		/// All thirty Perc members are non-nullable decimals, so a nutrient that was never set
		/// reads 0. Nothing here limits them to 0 to 100 or to any total.
		/// </summary>
		public class NutrientesDTO
		{
			public int Id { get; set; }
			public int IdItemDeEstoque { get; set; }
			public decimal PercAf { get; set; }
			public decimal PercAh { get; set; }
			public decimal PercB { get; set; }
			public decimal PercC { get; set; }
			public decimal PercCOT { get; set; }
			public decimal PercCa { get; set; }
			public decimal PercCaO { get; set; }
			public decimal PercCn { get; set; }
			public decimal PercCo { get; set; }
			public decimal PercCu { get; set; }
			public decimal PercEHT { get; set; }
			public decimal PercFe { get; set; }
			public decimal PercIS { get; set; }
			public decimal PercK { get; set; }
			public decimal PercK2O { get; set; }
			public decimal PercMa { get; set; }
			public decimal PercMg { get; set; }
			public decimal PercMgO { get; set; }
			public decimal PercMn { get; set; }
			public decimal PercMo { get; set; }
			public decimal PercMo1 { get; set; }
			public decimal PercN { get; set; }
			public decimal PercNa { get; set; }
			public decimal PercP { get; set; }
			public decimal PercP2O { get; set; }
			public decimal PercP2O5 { get; set; }
			public decimal PercS { get; set; }
			public decimal PercSO4 { get; set; }
			public decimal PercSi { get; set; }
			public decimal PercZn { get; set; }
		}
	}
}
