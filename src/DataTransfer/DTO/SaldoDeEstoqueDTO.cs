namespace DataTransfer.DTO
{
	public class SaldoDeEstoqueDTO
	{
		public int IdItem { get; set; }
		public decimal Quantidade { get; set; }
		public decimal Valor { get; set; }
		public decimal CustoMedio { get; set; }

		/// <summary>
		/// Chave de dicionário que cruza local, item e lote; dois objetos com os mesmos valores são a mesma chave.
		/// </summary>
		public class ChaveLocalItem
		{
			public ChaveLocalItem(int idLocal, int idItem, int? idLote)
			{
				IdLocal = idLocal;
				IdItem = idItem;
				IdLote = idLote;
			}

			public int IdLocal { get; }
			public int IdItem { get; }
			public int? IdLote { get; }

			public override bool Equals(object obj)
			{
				var outra = obj as ChaveLocalItem;
				return outra != null && outra.IdLocal == IdLocal && outra.IdItem == IdItem && outra.IdLote == IdLote;
			}

			public override int GetHashCode()
			{
				unchecked
				{
					var hash = 17;
					hash = hash * 31 + IdLocal;
					hash = hash * 31 + IdItem;
					hash = hash * 31 + (IdLote ?? 0);
					return hash;
				}
			}
		}
	}
}
