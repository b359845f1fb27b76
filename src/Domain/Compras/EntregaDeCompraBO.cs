/*
 * Represents one delivery against a purchase-order item, with a quantity, a unit price and a
 * derived total, and loads the item itself lazily from its id. Changing the id drops the cached
 * item, so the next read loads the matching order again.
 */
using System;
using System.Linq;

namespace Domain.Compras
{
	public class EntregaDeCompraBO : BasicBO
	{
		private int idItemDeOrdemDeCompra;
		private OrdemDeCompraBO.ItemBO itemDeOrdemDeCompra;

		public int IdItemDeOrdemDeCompra
		{
			get { return idItemDeOrdemDeCompra; }
			set
			{
				if (idItemDeOrdemDeCompra == value) return;
				idItemDeOrdemDeCompra = value;
				// Clearing the cache makes ItemDeOrdemDeCompra reload for the new id, which is why
				// the item's notification is raised as well.
				itemDeOrdemDeCompra = null;
				RaisePropertyChanged(Properties.ItemDeOrdemDeCompra);
				RaisePropertyChanged(Properties.IdItemDeOrdemDeCompra);
			}
		}

		private int _Origem;
		public int Origem
		{
			get { return _Origem; }
			set
			{
				if (_Origem == value) return;
				_Origem = value;
				RaisePropertyChanged(Properties.Origem);
			}
		}

		private int _IdOrigem;
		public int IdOrigem
		{
			get { return _IdOrigem; }
			set
			{
				if (_IdOrigem == value) return;
				_IdOrigem = value;
				RaisePropertyChanged(Properties.IdOrigem);
			}
		}

		private decimal _Quantidade;
		public decimal Quantidade
		{
			get { return _Quantidade; }
			set
			{
				if (Decimal.Equals(_Quantidade, value)) return;
				_Quantidade = value;
				RaisePropertyChanged(Properties.ValorTotal);
				RaisePropertyChanged(Properties.Quantidade);
			}
		}

		private decimal _PrecoUnitario;
		public decimal PrecoUnitario
		{
			get { return _PrecoUnitario; }
			set
			{
				if (Decimal.Equals(_PrecoUnitario, value)) return;
				_PrecoUnitario = value;
				RaisePropertyChanged(Properties.ValorTotal);
				RaisePropertyChanged(Properties.PrecoUnitario);
			}
		}

		private DateTime? _MesDeReferencia;
		public DateTime? MesDeReferencia
		{
			get { return _MesDeReferencia; }
			set
			{
				if (Nullable.Equals(_MesDeReferencia, value)) return;
				_MesDeReferencia = value;
				RaisePropertyChanged(Properties.MesDeReferencia);
			}
		}

		/// <summary>
		/// The total is derived rather than stored, which is why both factor setters notify it. For
		/// example, 2.5 × 10.00 gives 25.000.
		/// </summary>
		public decimal ValorTotal { get { return Quantidade * PrecoUnitario; } }

		public OrdemDeCompraBO.ItemBO ItemDeOrdemDeCompra
		{
			get
			{
				if (itemDeOrdemDeCompra != null) return itemDeOrdemDeCompra;

				// An id of 0 means no item is linked, so null is returned without a query.
				if (idItemDeOrdemDeCompra == 0) return null;

				var ordem = repositorio.OrdensDeCompras.ConsultaOrdemPeloIdDoItem(idItemDeOrdemDeCompra);

				if (ordem == null) throw new Exception("Ordem de compra não encontrada!");

				// The loaded order is given this object's repository before its Itens are read.
				ordem.Repositorio = repositorio;

				// If the order holds no item with this id, the result is null. The cache then
				// stays empty and the query repeats on the next read.
				itemDeOrdemDeCompra = ordem.Itens.FirstOrDefault(i => i.Id == idItemDeOrdemDeCompra);

				return itemDeOrdemDeCompra;
			}
		}
	}
}
