/*
 * Holds an inbound receipt ticket: crop year, harvest, origin type, entry date and time, storage,
 * item and lot, optional farm, field, producer, carrier, weighing and classification links,
 * vehicle data, weights, discounts and freight values. Weights are ints and money and rates are
 * decimals. No total or net value is derived here.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class RomaneioDeEntradaDTO
	{
		public int IdAnoAgricola { get; set; }
		public string Safra { get; set; }
		public string TipoDeOrigem { get; set; }
		/// <summary>
		/// The date and time of entry sit in two DateTime properties; nothing here combines them.
		/// </summary>
		public DateTime DataDaEntrada { get; set; }
		public DateTime HoraDaEntrada { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
		public int IdItemDeEstoque { get; set; }
		public LoteDeEstoqueDTO Lote { get; set; }
		public int? IdFazenda { get; set; }
		public int? IdLavoura { get; set; }
		public int? IdProdutor { get; set; }
		public int? IdTransportadora { get; set; }
		public int? IdPesagem { get; set; }
		public int? IdTabelaDeClassificacao { get; set; }
		public int? IdDeterminacaoDeUmidade { get; set; }
		/// <summary>
		/// Origin ticket number is a nullable int, while the origin invoice and bill numbers are
		/// strings.
		/// </summary>
		public int? NumeroRomaneioOrigem { get; set; }
		public string NumeroNotaFiscalOrigem { get; set; }
		public string NumeroDoConhecimento { get; set; }
		public string NomeDoMotorista { get; set; }
		public string PlacaDoVeiculo1 { get; set; }
		public string PlacaDoVeiculo2 { get; set; }
		public int PesoBruto { get; set; }
		public int Tara { get; set; }
		public int PesoLiquido { get; set; }
		public int PesoDesconto { get; set; }
		public int PesoLimpoESeco { get; set; }
		/// <summary>
		/// PMSSeco and PMSUmido are nullable ints, unlike the non-nullable weights above.
		/// </summary>
		public int? PMSSeco { get; set; }
		public int? PMSUmido { get; set; }
		/// <summary>
		/// Container count and weight per container are both nullable and are not multiplied into
		/// any weight here.
		/// </summary>
		public int? NumeroDeContentores { get; set; }
		public decimal? PesoPorContentor { get; set; }
		public decimal QuantidadeDescartePreLimpeza { get; set; }
		public decimal QuantidadeDescarteDeColheita { get; set; }
		public decimal QuantidadeDescarteDeEmbalamento { get; set; }
		/// <summary>
		/// DeclarouSojaIntacta, NumeroTesteSojaIntacta and TesteSojaIntactaPositivo are independent
		/// fields; no rule here ties the result to the declaration.
		/// </summary>
		public bool DeclarouSojaIntacta { get; set; }
		public string NumeroTesteSojaIntacta { get; set; }
		public bool TesteSojaIntactaPositivo { get; set; }
		public decimal ValorUnitario { get; set; }
		/// <summary>
		/// Freight block: closing date, cost center and debit account are optional. Rate per ton,
		/// base weights, reference price and gross, discount and net freight are non-nullable and
		/// default to zero when unset.
		/// </summary>
		public DateTime? DataFechamentoFrete { get; set; }
		public int? IdCentroDeCustoFrete { get; set; }
		public int? IdContaDebitoFrete { get; set; }
		public decimal FretePorTonelada { get; set; }
		public int PesoBaseFrete { get; set; }
		public int PesoBaseDescontoFrete { get; set; }
		public decimal PrecoReferenciaDescontoFrete { get; set; }
		public decimal ValorBrutoFrete { get; set; }
		public decimal ValorDescontoFrete { get; set; }
		public decimal ValorLiquidoFrete { get; set; }
		public string Observacoes { get; set; }
		public byte[] TimeStamp { get; set; }
		public List<Desconto> Descontos { get; set; }

		/// <summary>
		/// Each discount line points back through IdRomaneio and IdVariavel. IsDescontoFixado flags
		/// it, and the observed and discount percentages sit beside the base and discounted
		/// weights.
		/// </summary>
		public class Desconto
		{
			public int Id { get; set; }
			public int IdRomaneio { get; set; }
			public int IdVariavel { get; set; }
			public string Tipo { get; set; }
			public bool IsDescontoFixado { get; set; }
			public decimal PercentagemObservada { get; set; }
			public decimal PercentagemDesconto { get; set; }
			public int PesoBase { get; set; }
			public int PesoDesconto { get; set; }
		}
	}
}
