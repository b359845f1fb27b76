using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class MovimentoDeRebanhoDTO
	{
		public DateTime Data { get; set; }
		public int Id { get; set; }
		public int? IdEmpresaGTA { get; set; }
		public int IdLocal { get; set; }
		public int IdTipoDeMovimento { get; set; }
		public object /*TODO List<Item>*/ Itens { get; set; }
		public string NumeroDaGTA { get; set; }
		public string NumeroDocumento { get; set; }
		public decimal PrecoUnitario { get; set; }
		public byte[] TimeStamp { get; set; }
		public string UnidadeDoPreco { get; set; }
	}
}
