/*
 * Describes one pallet of a production order with its number, volume, box count, related ids and
 * an optional date for each stage.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class PalletDaProducaoPackingDTO
	{
		/// <summary>
		/// Caixas is a separate count, and nothing here keeps it equal to the number of
		/// CaixasDetalhadas entries.
		/// </summary>
		public int Caixas { get; set; }
		public List<Caixa> CaixasDetalhadas { get; set; }
		public DateTime? DataDaBipagem { get; set; }
		public DateTime? DataDaConfirmacao { get; set; }
		public DateTime? DataDaEmissaoDeNota { get; set; }
		public DateTime? DataDaExpedicao { get; set; }
		public int Id { get; set; }
		public int? IdExpedicao { get; set; }
		public int IdFichaTecnica { get; set; }
		public int IdOrdemDeProducao { get; set; }
		public int IdPackingHouse { get; set; }
		public int? IdUltimoEvento { get; set; }
		public int NumeroDoPallet { get; set; }
		public decimal Volume { get; set; }

		public class Caixa
		{
			public int Id { get; set; }
			public int IdEmbaladeira { get; set; }
		}
	}
}
