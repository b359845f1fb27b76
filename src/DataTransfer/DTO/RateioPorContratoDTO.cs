/*
 * Describes allocating one value from a source account across contracts, for a company and crop
 * year with an optional cost center and business unit.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class RateioPorContratoDTO
	{
		public DateTime DataDeReferencia { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdEmpresa { get; set; }
		public int? IdCentroDeCustos { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public ContaContabilDTO ContaDeOrigem { get; set; }
		public decimal ValorARatear { get; set; }
		public List<Contrato> Contratos { get; set; }

		public class Contrato
		{
			/// <summary>
			/// Each target line has a nullable IdContrato and IdUnidadeDeNegocio and its own Valor;
			/// nothing here checks these against ValorARatear.
			/// </summary>
			public int? IdContrato { get; set; }
			public int? IdUnidadeDeNegocio { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
