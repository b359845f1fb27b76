/*
 * Groups two separate tax blocks, IbsCbs and Is, and either reference may be null. IbsCbsDTO nests
 * further optional sub-blocks: regime geral, CreditoPresumidoOperacao, monofasico,
 * TransferenciaDeCredito and CreditoPresumidoIbsZfm. RegimeGeralDTO uses TributoDTO three times,
 * and each use has its own deferral and rate-reduction parts. Almost every number is a nullable
 * decimal, so null can mark a value that was not filled, apart from an explicit zero. Nothing is
 * computed here: totals and values sit beside their rates and bases, and nothing keeps them
 * consistent.
 */
namespace DataTransfer.DTO
{
	public class IbsCbsIsDTO
	{
		public IbsCbsDTO IbsCbs { get; set; }
		public IsDTO Is { get; set; }

		public class IbsCbsDTO
		{
			/// <summary>
			/// A string and int pair stored as given, with no check between the two.
			/// </summary>
			public string Origem { get; set; }
			public int IdOrigem { get; set; }
			public SituacaoTributariaDTO SituacaoTributaria { get; set; }
			public ClasseTributariaDTO ClasseTributaria { get; set; }
			public RegimeGeralDTO IbsCbsRegimeGeral { get; set; }
			public CreditoPresumidoOperacaoDTO CreditoPresumidoOperacao { get; set; }
			public MonofasicoDTO IbsCbsMonofasico { get; set; }
			public TransferenciaDeCreditoDTO TransferenciaDeCredito { get; set; }
			public CreditoPresumidoIbsZfmDTO CreditoPresumidoIbsZfm { get; set; }
		}

		public class RegimeGeralDTO
		{
			public decimal? ValorBcIbsCbs { get; set; }
			/// <summary>
			/// IbsDaUF, IbsDoMunicipio and Cbs all use the TributoDTO shape, so a change to
			/// TributoDTO affects all three.
			/// </summary>
			public TributoDTO IbsDaUF { get; set; }
			public TributoDTO IbsDoMunicipio { get; set; }
			/// <summary>
			/// Stored separately from the UF and municipal ValorTributo values; nothing here sums
			/// them.
			/// </summary>
			public decimal? ValorIbs { get; set; }
			public TributoDTO Cbs { get; set; }
			/// <summary>
			/// Flat variant: it holds the situation and class as plain nullable int ids, not the
			/// object references used in IbsCbsDTO, plus a rate and value per portion.
			/// </summary>
			public TributacaoRegularDTO TributacaoRegular { get; set; }
		}

		/// <summary>
		/// Diferido and ReducaoDeAliquota may each be null; ValorTributo is stored and is not
		/// derived here from Aliquota.
		/// </summary>
		public class TributoDTO
		{
			public decimal? Aliquota { get; set; }
			public DiferimentoDTO Diferido { get; set; }
			public decimal? ValorDevolucaoTributo { get; set; }
			public ReducaoDeAliquotaDTO ReducaoDeAliquota { get; set; }
			public decimal? ValorTributo { get; set; }
		}

		public class DiferimentoDTO
		{
			public decimal? PercDiferimento { get; set; }
			public decimal? ValorDiferimento { get; set; }
		}

		/// <summary>
		/// AliquotaEfetiva is stored and is not computed here from a base rate and
		/// PercReducaoAliquota.
		/// </summary>
		public class ReducaoDeAliquotaDTO
		{
			public decimal? PercReducaoAliquota { get; set; }
			public decimal? AliquotaEfetiva { get; set; }
		}

		public class TributacaoRegularDTO
		{
			public int? IdSituacaoTributaria { get; set; }
			public int? IdClasseTributaria { get; set; }
			public decimal? AliquotaIbsUf { get; set; }
			public decimal? ValorIbsUf { get; set; }
			public decimal? AliquotaIbsMunicipio { get; set; }
			public decimal? ValorIbsMunicipio { get; set; }
			public decimal? AliquotaCbs { get; set; }
			public decimal? ValorCbs { get; set; }
		}

		public class CreditoPresumidoOperacaoDTO
		{
			public string Codigo { get; set; }
			public decimal? ValorBaseDeCalculo { get; set; }
			/// <summary>
			/// The IBS and CBS sides share the CreditoPresumidoDTO shape, and both use the single
			/// ValorBaseDeCalculo above.
			/// </summary>
			public CreditoPresumidoDTO CreditoPresumidoIbs { get; set; }
			public CreditoPresumidoDTO CreditoPresumidoCbs { get; set; }
		}

		public class CreditoPresumidoDTO
		{
			public decimal? PercentagemCredito { get; set; }
			public decimal? ValorCredito { get; set; }
			public decimal? ValorCreditoCondicaoSuspensiva { get; set; }
		}

		public class MonofasicoDTO
		{
			/// <summary>
			/// The four slots share the MonofasiaDTO shape and any of them may be null; the two
			/// totals below are stored and are not summed from the slots here.
			/// </summary>
			public MonofasiaDTO IbsCbsMonofasicoPadrao { get; set; }
			public MonofasiaDTO IbsCbsMonofasicoSujeitoARetencao { get; set; }
			public MonofasiaDTO IbsCbsMonofasicoRetidoAnteriormente { get; set; }
			public MonofasiaDTO IbsCbsMonofasicoDiferido { get; set; }
			public decimal? TotalIbsMonofasico { get; set; }
			public decimal? TotalCbsMonofasico { get; set; }
		}

		public class MonofasiaDTO
		{
			public decimal? QuantidadeTributada { get; set; }
			public decimal? AliquotaIbs { get; set; }
			public decimal? AliquotaCbs { get; set; }
			public decimal? ValorIbs { get; set; }
			public decimal? ValorCbs { get; set; }
		}

		public class TransferenciaDeCreditoDTO
		{
			public decimal? ValorIbs { get; set; }
			public decimal? ValorCbs { get; set; }
		}

		/// <summary>
		/// Both are free strings; no format or allowed set is enforced here.
		/// </summary>
		public class CreditoPresumidoIbsZfmDTO
		{
			public string CompetenciaApuracao { get; set; }
			public string Tipo { get; set; }
			public decimal? Valor { get; set; }
		}

		/// <summary>
		/// Carries two rates, AliquotaIs and AliquotaIsEspecifica, plus a UTribIs unit string and a
		/// quantity. Nothing here picks which rate applies or computes ValorIs from them.
		/// </summary>
		public class IsDTO
		{
			public SituacaoTributariaDTO SituacaoTributaria { get; set; }
			public ClasseTributariaDTO ClasseTributaria { get; set; }
			public decimal? ValorBcIs { get; set; }
			public decimal? AliquotaIs { get; set; }
			public decimal? AliquotaIsEspecifica { get; set; }
			public string UTribIs { get; set; }
			public decimal? QuantidadeTributavelIs { get; set; }
			public decimal? ValorIs { get; set; }
		}
	}
}
