/*
 * Represents a supplier invoice identified by its Uid, with a supplier, an entry date and a value.
 * The value can be refreshed from the repository's total of the invoice's integrations.
 */
using System;
using System.Collections.Generic;

namespace Domain.Compras
{
	public class FaturaDeFornecedorBO : BasicBO, IEqualityComparer<FaturaDeFornecedorBO>
	{
		/// <summary>
		/// Equality and hashing use only Uid, so two instances with the same Uid count as one in
		/// any set or dictionary that uses this comparer.
		/// </summary>
		public bool Equals(FaturaDeFornecedorBO fatura1, FaturaDeFornecedorBO fatura2)	{ return fatura1.Uid == fatura2.Uid; }
		public int GetHashCode(FaturaDeFornecedorBO fatura) { return fatura.Uid.GetHashCode(); }

		private int _IdFornecedor;
		public int IdFornecedor
		{
			get { return _IdFornecedor; }
			set
			{
				if (_IdFornecedor == value) return;
				_IdFornecedor = value;
				RaisePropertyChanged(Properties.IdFornecedor);
			}
		}

		private DateTime _DataDeEntrada;
		public DateTime DataDeEntrada
		{
			get { return _DataDeEntrada; }
			set
			{
				if (DateTime.Equals(_DataDeEntrada, value)) return;
				_DataDeEntrada = value;
				RaisePropertyChanged(Properties.DataDeEntrada);
			}
		}

		private decimal _Valor;
		public decimal Valor
		{
			get { return _Valor; }
			set
			{
				if (Decimal.Equals(_Valor, value)) return;
				_Valor = value;
				RaisePropertyChanged(Properties.Valor);
			}
		}

		public void RecalculaValor()
		{
			Valor = repositorio.FaturasDeFornecedores.ConsultaValorTotalDasIntegracoesDaFatura(Uid);
		}
	}
}
