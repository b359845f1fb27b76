using System;

namespace DataTransfer.DTO
{
	public class MovimentacaoDeInsumosDTO
	{
		public DateTime Data { get; set; }
		public object /*TODO */ Itens { get; set; }
	}
}
