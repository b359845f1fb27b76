/*
 * Records one measurement against an order item. ValorTotal is stored beside PrecoUnitario and
 * QuantidadeMedida and is not computed from them here. Aprovacao is a plain int code.
 */
using System;

namespace DataTransfer.DTO
{
	public class MedicaoDeServicoDTO
	{
		public int Aprovacao { get; set; }
		public DateTime DataDeRealizacao { get; set; }
		public int IdItemDeOrdemDeCompra { get; set; }
		public string Justificativa { get; set; }
		public decimal PrecoUnitario { get; set; }
		public decimal QuantidadeMedida { get; set; }
		public decimal ValorTotal { get; set; }
	}
}
