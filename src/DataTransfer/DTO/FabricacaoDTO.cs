/*
 * Describes one manufacturing run: the date and production number, and the produced item with its
 * storage place, lot and quantity. It also lists the raw materials consumed, each with the same
 * three references and a quantity. Raw materials point back to their run through IdFabricacao.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class FabricacaoDTO
	{
		public DateTime Data { get; set; }
		public List<MateriaPrima> MateriasPrimas { get; set; }
		public string NumeroProducao { get; set; }
		public ProdutoDTO Produto { get; set; }
		public byte[] TimeStamp { get; set; }

		public class MateriaPrima
		{
			public int Id { get; set; }
			public int IdFabricacao { get; set; }
			public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
			public LocalDeArmazenagemDTO LocalDeArmazenagem { get; set; }
			public LoteDeEstoqueDTO Lote { get; set; }
			public decimal Quantidade { get; set; }
		}

		public class ProdutoDTO
		{
			public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
			public LocalDeArmazenagemDTO LocalDeArmazenagem { get; set; }
			public LoteDeEstoqueDTO Lote { get; set; }
			public decimal Quantidade { get; set; }
		}
	}
}
