/*
 * Describes a financing contract: parties, accounts, currency, interest rates, schedule settings
 * and the list of installments. Frequencies, amortization system, collection form, guarantee and
 * resource type are plain strings. Related records are embedded as nested DTOs rather than ids;
 * Parcela.IdContrato is the exception and points back by id.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ContratoDeFinanciamentoDTO
	{
		/// <summary>
		/// Carencia is a plain int whose unit is not fixed here; PagaJurosNaCarencia records
		/// whether interest is paid during it.
		/// </summary>
		public int Carencia { get; set; }
		public CategoriaDeFinanciamentoDTO Categoria { get; set; }
		public ContaContabilDTO ContaCredito { get; set; }
		public ContaContabilDTO ContaDebitoCapital { get; set; }
		public ContaContabilDTO ContaDebitoProvisaoJuros { get; set; }
		public DateTime DataDaContratacao { get; set; }
		/// <summary>
		/// The two nullable first due dates let the capital and interest schedules start on
		/// different dates or stay unset.
		/// </summary>
		public DateTime? DataDoPrimeiroVencimento { get; set; }
		public DateTime? DataDoPrimeiroVencimentoJuros { get; set; }
		public EmpresaDTO Empresa { get; set; }
		public string FormaDeCobranca { get; set; }
		public ClienteFornecedorDTO Fornecedor { get; set; }
		public string FrequenciaAmortizacoes { get; set; }
		public string FrequenciaPgtoJuros { get; set; }
		public string Garantia { get; set; }
		public ImovelRuralDTO Imovel { get; set; }
		public MoedaDTO Moeda { get; set; }
		public int NumeroDeParcelas { get; set; }
		public string NumeroDoContrato { get; set; }
		public string Objeto { get; set; }
		public bool PagaJurosNaCarencia { get; set; }
		public List<Parcela> Parcelas { get; set; }
		public string SistemaDeAmortizacao { get; set; }
		/// <summary>
		/// Three decimal rates are stored side by side, and nothing in this class derives the
		/// effective rate from the annual and reference ones.
		/// </summary>
		public decimal TaxaAnualDeJuros { get; set; }
		/// <summary>
		/// Nullable, so a contract may have no initial exchange rate.
		/// </summary>
		public decimal? TaxaDeCambioInicial { get; set; }
		public decimal TaxaEfetivaDeJuros { get; set; }
		public TaxaReferencialDTO TaxaReferencial { get; set; }
		public decimal TaxaReferencialDeJuros { get; set; }
		public byte[] TimeStamp { get; set; }
		public string TipoDeRecurso { get; set; }
		public UnidadeDeNegocioDTO UnidadeDeNegocio { get; set; }
		public decimal ValorTomado { get; set; }
		public decimal ValorTotalDoInvestimento { get; set; }

		public class Parcela
		{
			public DateTime DataDeVencimento { get; set; }
			public int DiasTranscorridos { get; set; }
			public int IdContrato { get; set; }
			public decimal PercentagemDeJuros { get; set; }
			/// <summary>
			/// Sequencia gives each installment's position, so order by it rather than by list
			/// position, which this class does not control.
			/// </summary>
			public int Sequencia { get; set; }
			public decimal ValorDaAmortizacao { get; set; }
			public decimal ValorDaPrestacao { get; set; }
			public decimal ValorDoSaldoDevedor { get; set; }
			public decimal ValorDosJuros { get; set; }
			/// <summary>
			/// Each Parcela stores its interest, interest payable, amortization, installment and
			/// outstanding balance as independent values; none of them is recomputed here.
			/// </summary>
			public decimal ValorDosJurosAPagar { get; set; }
		}

		/// <summary>
		/// Carries only an Id, so the reference rate is identified here by id alone.
		/// </summary>
		public class TaxaReferencialDTO
		{
			public int Id { get; set; }
		}
	}
}
