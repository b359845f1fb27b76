using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class PedidoDeVendaDTO
	{
		public DateTime DataDeEmissao { get; set; }
		public object /*TODO */ InfoCliente { get; set; }
		public object /*TODO */ InfoEmpresa { get; set; }
		public object /*TODO List<Item>*/ Itens { get; set; }
		public string NumeroDoPedido { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
