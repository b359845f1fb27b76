/*
 * Gathers storage cost parameters: an item, a reception cost table and billing form, and storage
 * places. It also holds a Quinzena range and two decimal rates.
 */
using System.Collections.Generic;
using Infra.Type;

namespace DataTransfer.DTO
{
	public class ParametrosCustosDeArmazenagemDTO
	{
		public string FormaDeCobrancaDosCustosDeRecepcao { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int IdTabelaDeCustosDeRecepcao { get; set; }
		public IEnumerable<int> IdsLocaisDeArmazenagem { get; set; }
		public decimal PercentagemDeQuebraTecnica { get; set; }
		public Quinzena QuinzenaFinal { get; set; }
		public Quinzena QuinzenaInicial { get; set; }
		public decimal TaxaDeArmazenagem { get; set; }
	}
}
