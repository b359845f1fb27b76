/*
 * Describes an agricultural allocation run: reference date, phase, crop year, target field ids,
 * and origins each giving a company, cost center, account and the value to allocate.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class RateioAgricolaDTO
	{
		public DateTime DataReferencia { get; set; }
		public string Fase { get; set; }
		public int IdAnoAgricola { get; set; }
		public List<int> IdsLavouras { get; set; }
		public List<Origem> Origens { get; set; }

		public class Origem
		{
			public int IdEmpresa { get; set; }
			public int IdCentroDeCusto { get; set; }
			public int IdConta { get; set; }
			public decimal ValorARatear { get; set; }
		}
	}
}
