using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class PesagemVacinacaoDTO
	{
		public DateTime DataRealizacao { get; set; }
		public int? IdLocalDeArmazenagem { get; set; }
		public int IdLocalDePecuaria { get; set; }
		public object /*TODO List<Insumo>*/ Insumos { get; set; }
		public object /*TODO List<Item>*/ Itens { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
