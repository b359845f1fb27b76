using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ParcelamentoDTO
	{
		public object /*TODO */ NumeroDeParcelas { get; set; }
		public object /*TODO List<Pagamento>*/ Parcelas { get; set; }
		public object /*TODO */ ValorTotal { get; set; }
	}
}
