/*
 * Records a material withdrawal against a requisition on a date, as a list of movements.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class RetiradaDeMaterialDTO
	{
		public int IdRequisicaoDeMaterial { get; set; }
		public DateTime Data { get; set; }
		public List<Movimento> Movimentos { get; set; }

		public class Movimento
		{
			public int IdItem { get; set; }
			public string NomeDoItem { get; set; }
			public string NomeDaUnidade { get; set; }
			public LoteDeEstoqueDTO Lote { get; set; }
			/// <summary>
			/// Each movement has item and unit names, a lot object, an optional weighing, a debit
			/// account and a quantity.
			/// </summary>
			public int? IdPesagem { get; set; }
			public int IdContaDebito { get; set; }
			public decimal Quantidade { get; set; }
		}
	}
}
