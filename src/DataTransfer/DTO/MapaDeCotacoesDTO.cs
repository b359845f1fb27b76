using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class MapaDeCotacoesDTO
	{
		public object /*TODO List<CotacaoBO>*/ Cotacoes { get; set; }
		public DateTime DataDeCriacao { get; set; }
		public object /*TODO List<FornecedorBO>*/ Fornecedores { get; set; }
		public object /*TODO RequisicaoDeCompraBO*/ Requisicao { get; set; }
		public byte[] TimeStamp { get; set; }
		public string Titulo { get; set; }
	}
}
