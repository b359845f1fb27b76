/*
 * Holds a TimeStamp and billing segments, each with a due date, status, optional materials and
 * services values and a total.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class SegmentosDeFaturavelDTO
	{
		public byte[] TimeStamp { get; set; }
		public List<Segmento> Segmentos { get; set; }

		public class Segmento
		{
			public DateTime DataDeVencimento { get; set; }
			public string Situacao { get; set; }
			public decimal? ValorMateriais { get; set; }
			public decimal? ValorServicos { get; set; }
			public decimal ValorTotal { get; set; }
		}
	}
}
