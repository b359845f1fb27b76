/*
 * Records how a supplier invoice note is integrated with another object: the type, date, target
 * id, value and optional invoice Uid. It exposes flags that classify the type by its exact text.
 */
using System;

namespace Domain.Compras
{
	public class IntegracaoDeNotaFiscalDeFornecedorBO : BasicBO
	{
		private int _IdNotaFiscal;
		public int IdNotaFiscal
		{
			get { return _IdNotaFiscal; }
			set
			{
				if (_IdNotaFiscal == value) return;
				_IdNotaFiscal = value;
				RaisePropertyChanged(Properties.IdNotaFiscal);
			}
		}

		private string _TipoDeIntegracao;
		public string TipoDeIntegracao
		{
			get { return _TipoDeIntegracao; }
			set
			{
				if (String.Equals(_TipoDeIntegracao, value, StringComparison.Ordinal)) return;
				_TipoDeIntegracao = value;
				// The three Is* flags are derived from this text, so each of them is notified
				// whenever the text changes.
				RaisePropertyChanged(Properties.IsContasAPagar);
				RaisePropertyChanged(Properties.IsLancamentoContabil);
				RaisePropertyChanged(Properties.IsRemessaOuTransferencia);
				RaisePropertyChanged(Properties.TipoDeIntegracao);
			}
		}

		private DateTime _Data;
		public DateTime Data
		{
			get { return _Data; }
			set
			{
				if (DateTime.Equals(_Data, value)) return;
				_Data = value;
				RaisePropertyChanged(Properties.Data);
			}
		}

		private int _IdObjeto;
		public int IdObjeto
		{
			get { return _IdObjeto; }
			set
			{
				if (_IdObjeto == value) return;
				_IdObjeto = value;
				RaisePropertyChanged(Properties.IdObjeto);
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

		private Guid? _UidFatura;
		public Guid? UidFatura
		{
			get { return _UidFatura; }
			set
			{
				if (Nullable.Equals(_UidFatura, value)) return;
				_UidFatura = value;
				RaisePropertyChanged(Properties.UidFatura);
			}
		}

		public bool IsContasAPagar
		{
			// String == is ordinal and case-sensitive, so only this exact text matches. The
			// integration factory sets this same value.
			get { return TipoDeIntegracao == "CONTA A PAGAR"; }
		}

		public bool IsLancamentoContabil
		{
			get { return TipoDeIntegracao == "LANCAMENTO CONTABIL"; }
		}

		public bool IsRemessaOuTransferencia
		{
			// A null or any other text makes all three flags false.
			get { return TipoDeIntegracao == "REMESSA OU TRANSFERÊNCIA"; }
		}
	}
}
