using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ParametrosCustosDeArmazenagemDTO
	{
		public object /*TODO */ FormaDeCobrancaDosCustosDeRecepcao { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int IdTabelaDeCustosDeRecepcao { get; set; }
		public IEnumerable<int> IdsLocaisDeArmazenagem { get; set; }
		public object /*TODO */ PercentagemDeQuebraTecnica { get; set; }
		public object /*TODO */ QuinzenaFinal { get; set; }
		public object /*TODO */ QuinzenaInicial { get; set; }
		public object /*TODO */ TaxaDeArmazenagem { get; set; }
	}
}
