/*
 * Processing record: one raw material consumed into a list of products on a given date; nothing is
 * computed or balanced here.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class BeneficiamentoDTO
	{
		public DateTime Data { get; set; }
		public MateriaPrimaDTO MateriaPrima { get; set; }
		public List<ProdutoDTO> Produtos { get; set; }
		public byte[] TimeStamp { get; set; }

		/// <summary>
		/// The consumed input: item, location and lot as nested DTOs, plus the quantity.
		/// </summary>
		public class MateriaPrimaDTO
		{
			public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
			public LocalDeArmazenagemDTO LocalDeArmazenagem { get; set; }
			public LoteDeEstoqueDTO Lote { get; set; }
			public decimal Quantidade { get; set; }
		}

		/// <summary>
		/// Each product stores its quantity, its quantity in basic units and Rendimento side by
		/// side, as supplied.
		/// </summary>
		public class ProdutoDTO
		{
			public int Id { get; set; }
			public int IdBeneficiamento { get; set; }
			public ItemDeEstoqueDTO ItemDeEstoque { get; set; }
			public LocalDeArmazenagemDTO LocalDeArmazenagem { get; set; }
			public LoteDeEstoqueDTO Lote { get; set; }
			public decimal Quantidade { get; set; }
			public decimal QuantidadeEmUnidadesBasicas { get; set; }
			public decimal Rendimento { get; set; }
		}
	}
}
