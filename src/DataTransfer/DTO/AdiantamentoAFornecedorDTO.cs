/*
 * Carrier for a supplier-advance record with no logic. Data and DataEHora are separate
 * non-nullable values that read DateTime.MinValue if never set. The checking account, item,
 * storage location, movement and business unit are nullable, so an advance can omit them, while
 * OrdemDeCompra stays null until assigned.
 */
using System;

namespace DataTransfer.DTO
{
	public class AdiantamentoAFornecedorDTO
	{
		public DateTime Data { get; set; }
		public DateTime DataEHora { get; set; }
		public string Historico { get; set; }
		public int IdAnoAgricola { get; set; }
		public int? IdContaCorrente { get; set; }
		public int IdContaDeAdiantamento { get; set; }
		public int? IdImovelRural { get; set; }
		public int? IdItemDeEstoque { get; set; }
		public int? IdLocalArmazenagem { get; set; }
		public int? IdMovimentacaoFinanceira { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public int IdUsuario { get; set; }
		public string Natureza { get; set; }
		public string NumeroDocumento { get; set; }
		public OrdemDeCompraDTO OrdemDeCompra { get; set; }
		public decimal PrecoUnitario { get; set; }
		public decimal Quantidade { get; set; }
		public byte[] TimeStamp { get; set; }
		public string Tipo { get; set; }
		public decimal Valor { get; set; }
	}
}
