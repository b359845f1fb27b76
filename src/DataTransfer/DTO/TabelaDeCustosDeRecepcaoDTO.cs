/*
 * Holds a named table of Faixas. Each Faixa pairs an Umidade value with a cost per ton and a
 * retention percentage.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class TabelaDeCustosDeRecepcaoDTO
	{
		public string Nome { get; set; }
		public int IdItemDeEstoque { get; set; }
		public bool Ativa { get; set; }
		public byte[] TimeStamp { get; set; }
		public List<Faixa> Faixas { get; set; }

		public class Faixa
		{
			public int Id { get; set; }
			/// <summary>
			/// The table type has no Id property, so IdTabela must be filled from elsewhere.
			/// </summary>
			public int IdTabela { get; set; }
			public decimal Umidade { get; set; }
			public decimal CustoPorTonelada { get; set; }
			public decimal PercDeRetencao { get; set; }
		}
	}
}
