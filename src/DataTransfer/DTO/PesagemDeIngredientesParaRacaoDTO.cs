/*
 * Records one ingredient weighing for a feed batch: time, batch, user, weighing type and
 * TimeStamp, plus a list of weighed ingredients.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class PesagemDeIngredientesParaRacaoDTO
	{
		public DateTime DataEHora { get; set; }
		public int IdBatelada { get; set; }
		public int IdUsuario { get; set; }
		public List<IngredientePesado> Ingredientes { get; set; }
		public byte[] TimeStamp { get; set; }
		public string TipoDePesagem { get; set; }

		public class IngredientePesado
		{
			public int Id { get; set; }
			/// <summary>
			/// Each ingredient line links back to its weighing through IdPesagem and gives the
			/// ingredient id. It holds the actual total included, in kg, as a decimal.
			/// </summary>
			public int IdPesagem { get; set; }
			public int IdIngrediente { get; set; }
			public decimal InclusaoEfetivaKgTotal { get; set; }
		}
	}
}
