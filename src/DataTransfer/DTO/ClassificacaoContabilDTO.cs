/*
 * Accounting split of a total into items, each an amount with an optional account, cost center,
 * party, rural property and business unit.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
	public class ClassificacaoContabilDTO
	{
		public List<Item> Itens { get; set; }
		public decimal ValorTotal { get; set; }

		/// <summary>
		/// Deep copy: creates new Item objects field by field, so editing the clone leaves the
		/// original untouched. A null Itens stays null, and ValorTotal is copied as is, not
		/// recomputed from the items.
		/// </summary>
		public ClassificacaoContabilDTO Clona()
		{
			return new ClassificacaoContabilDTO
			{
				Itens = Itens?.Select(i => new Item
				{
					IdCentroDeCustos = i.IdCentroDeCustos,
					IdClienteFornecedor = i.IdClienteFornecedor,
					IdContaContabil = i.IdContaContabil,
					IdImovelRural = i.IdImovelRural,
					IdUnidadeDeNegocio = i.IdUnidadeDeNegocio,
					Valor = i.Valor,
				}).ToList(),
				ValorTotal = ValorTotal
			};
		}

		public class Item
		{
			public int? IdCentroDeCustos { get; set; }
			public int? IdClienteFornecedor { get; set; }
			public int? IdContaContabil { get; set; }
			public int? IdImovelRural { get; set; }
			public int? IdUnidadeDeNegocio { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
