/*
 * Summarizes one company's accounting export: when it ran, the date range covered, the target
 * system name, the number of entries and the total value.
 */
using System;

namespace DataTransfer.DTO
{
	public class ExportacaoContabilDTO
	{
		public DateTime DataDeRealizacao { get; set; }
		public DateTime DataFinal { get; set; }
		public DateTime DataInicial { get; set; }
		public int IdEmpresa { get; set; }
		public int NumeroDeLancamentos { get; set; }
		public string SistemaDeContabilidade { get; set; }
		public decimal ValorTotal { get; set; }
	}
}
