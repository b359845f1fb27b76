/*
 * Holds a budget commitment's amounts for parts and for services, and derives each remaining
 * balance by subtracting the purchase-order totals from a summary that the repository loads on
 * first use. Each setter ignores an unchanged value and otherwise raises a change notification.
 * The two amount setters also notify the matching balance, so anything bound to it refreshes.
 */
using System;
using DataTransfer.DTO;

namespace Domain.Compras
{
	public class EmpenhoBO : BasicBO
	{
		/// <summary>
		/// Cached summary. It stays null until SumarioDasCompras first runs, and nothing in this
		/// class resets it, so later reads reuse the result of the first query.
		/// </summary>
		private SumarioDeComprasPorEmpenhoDTO sumarioDasCompras;

		private int _IdEmpresa;
		public int IdEmpresa
		{
			get { return _IdEmpresa; }
			set
			{
				if (_IdEmpresa == value) return;
				_IdEmpresa = value;
				RaisePropertyChanged(Properties.IdEmpresa);
			}
		}

		private string _NumeroEmpenho;
		public string NumeroEmpenho
		{
			get { return _NumeroEmpenho; }
			set
			{
				if (String.Equals(_NumeroEmpenho, value, StringComparison.Ordinal)) return;
				_NumeroEmpenho = value;
				RaisePropertyChanged(Properties.NumeroEmpenho);
			}
		}

		private string _NumeroDotacao;
		public string NumeroDotacao
		{
			get { return _NumeroDotacao; }
			set
			{
				if (String.Equals(_NumeroDotacao, value, StringComparison.Ordinal)) return;
				_NumeroDotacao = value;
				RaisePropertyChanged(Properties.NumeroDotacao);
			}
		}

		private DateTime _DataInicioVigencia;
		public DateTime DataInicioVigencia
		{
			get { return _DataInicioVigencia; }
			set
			{
				if (DateTime.Equals(_DataInicioVigencia, value)) return;
				_DataInicioVigencia = value;
				RaisePropertyChanged(Properties.DataInicioVigencia);
			}
		}

		private DateTime _DataTerminoVigencia;
		public DateTime DataTerminoVigencia
		{
			get { return _DataTerminoVigencia; }
			set
			{
				if (DateTime.Equals(_DataTerminoVigencia, value)) return;
				_DataTerminoVigencia = value;
				RaisePropertyChanged(Properties.DataTerminoVigencia);
			}
		}

		private decimal _ValorPecas;
		public decimal ValorPecas
		{
			get { return _ValorPecas; }
			set
			{
				if (Decimal.Equals(_ValorPecas, value)) return;
				_ValorPecas = value;
				// SaldoPecas is computed from ValorPecas, so its notification is raised together
				// with the notification for the amount itself.
				RaisePropertyChanged(Properties.SaldoPecas);
				RaisePropertyChanged(Properties.ValorPecas);
			}
		}

		private decimal _ValorServicos;
		public decimal ValorServicos
		{
			get { return _ValorServicos; }
			set
			{
				if (Decimal.Equals(_ValorServicos, value)) return;
				_ValorServicos = value;
				RaisePropertyChanged(Properties.SaldoServicos);
				RaisePropertyChanged(Properties.ValorServicos);
			}
		}

		public decimal SaldoPecas
		{
			// For example, a ValorPecas of 1000 with a ValorOrdensPecas of 350 gives 650. Reading
			// this property runs the summary query if it has not run yet.
			get { return ValorPecas - SumarioDasCompras.ValorOrdensPecas; }
		}

		public decimal SaldoServicos
		{
			get { return ValorServicos - SumarioDasCompras.ValorOrdensServicos; }
		}

		public SumarioDeComprasPorEmpenhoDTO SumarioDasCompras
		{
			get
			{
				if (sumarioDasCompras != null) return sumarioDasCompras;

				sumarioDasCompras = repositorio.Empenhos.ConsultaSumarioDeCompras(Id);
				return sumarioDasCompras;
			}
		}
	}
}
