/*
 * Describes a budget by number, version, title and date range. It holds Abrangencia with three id
 * lists for companies, business units and cost centers. Its Verba rows each target one account and
 * hold twelve numbered values and a ValorTotal.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class OrcamentoDTO
	{
		public string Abrangencia { get; set; }
		public DateTime DataFinal { get; set; }
		public DateTime DataInicial { get; set; }
		public int Id { get; set; }
		public List<int> IdsCentrosDeCustos { get; set; }
		public List<int> IdsEmpresas { get; set; }
		public List<int> IdsUnidadesDeNegocio { get; set; }
		public int Numero { get; set; }
		public byte[] TimeStamp { get; set; }
		public string Titulo { get; set; }
		public List<Verba> Verbas { get; set; }
		public int Versao { get; set; }

		public class Verba
		{
			public int Id { get; set; }
			public int IdConta { get; set; }
			public int IdOrcamento { get; set; }
			public byte[] TimeStamp { get; set; }
			/// <summary>
			/// Valor01 through Valor12 are separate fields, and ValorTotal is stored as well;
			/// nothing here sums them.
			/// </summary>
			public decimal Valor01 { get; set; }
			public decimal Valor02 { get; set; }
			public decimal Valor03 { get; set; }
			public decimal Valor04 { get; set; }
			public decimal Valor05 { get; set; }
			public decimal Valor06 { get; set; }
			public decimal Valor07 { get; set; }
			public decimal Valor08 { get; set; }
			public decimal Valor09 { get; set; }
			public decimal Valor10 { get; set; }
			public decimal Valor11 { get; set; }
			public decimal Valor12 { get; set; }
			public decimal ValorTotal { get; set; }
		}
	}
}
