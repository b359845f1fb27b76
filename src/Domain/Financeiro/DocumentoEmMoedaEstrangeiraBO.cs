/*
 * Holds one foreign-currency document's amounts, exchange dates and rates, and derives the
 * converted amounts and the exchange variation from them. Every setter returns early when the
 * value is unchanged and otherwise raises a property-change notification, so listeners only hear
 * about real changes. Atualiza loads all fields from a DTO through those setters. Calcula
 * recomputes the total, the converted amounts and the variations from principal, interest and the
 * two rates. OrigemChanged copies another object's Id into IdDocumento, and the currency object is
 * loaded lazily and dropped whenever IdMoeda changes.
 */
namespace Domain.Financeiro
{
	using System;
	using System.Data.Linq;
	using Domain;
	using System.Data.Linq.Mapping;
	using Constants.VO;

	public class DocumentoEmMoedaEstrangeiraBO : BasicBO
	{

		#region | Propriedades |

		private string tipoDeDocumento;
		public string TipoDeDocumento
		{
			get => this.tipoDeDocumento;
			set
			{
				// The static string.Equals compares by value and treats two nulls as equal, so
				// assigning null over null raises no notification.
				if (string.Equals(this.tipoDeDocumento, value)) return;

				this.tipoDeDocumento = value;
				this.OnPropertyChanged(NomesDasPropriedades.TipoDeDocumento);
			}
		}

		private int idDocumento;
		public int IdDocumento
		{
			get => this.idDocumento;
			set
			{
				if (this.idDocumento == value) return;

				this.idDocumento = value;
				this.OnPropertyChanged(NomesDasPropriedades.IdDocumento);
			}
		}

		private int idMoeda;
		public int IdMoeda
		{
			get { return this.idMoeda; }
			set
			{
				if (this.idMoeda == value)
					return;
				this.idMoeda = value;
				// Moeda is derived from this id, so listeners bound to it are told to re-read it
				// as well.
				this.OnPropertyChanged(NomesDasPropriedades.Moeda);
				this.OnPropertyChanged(NomesDasPropriedades.IdMoeda);

				// Clearing the cache makes the next read of Moeda fetch the currency for the new
				// id instead of returning the old one.
				this.moeda = null;
			}
		}

		private decimal valorPrincipal;
		public decimal ValorPrincipal
		{
			get => this.valorPrincipal;
			set
			{
				if (decimal.Equals(this.valorPrincipal, value)) return;

				this.valorPrincipal = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorPrincipal);
			}
		}

		private decimal valorDosJuros;
		public decimal ValorDosJuros
		{
			get => this.valorDosJuros;

			set
			{
				if (decimal.Equals(this.valorDosJuros, value)) return;

				this.valorDosJuros = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorDosJuros);
			}
		}

		private decimal valorTotal;
		public decimal ValorTotal
		{
			get => this.valorTotal;

			set
			{
				if (decimal.Equals(this.valorTotal, value)) return;

				this.valorTotal = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorTotal);
			}
		}

		private DateTime dataDoCambioInicial;
		public DateTime DataDoCambioInicial
		{
			get => this.dataDoCambioInicial;

			set
			{
				if (DateTime.Equals(this.dataDoCambioInicial, value)) return;

				this.dataDoCambioInicial = value;
				this.OnPropertyChanged(NomesDasPropriedades.DataDoCambioInicial);
			}
		}

		private DateTime dataDoCambioFinal;
		public DateTime DataDoCambioFinal
		{
			get => this.dataDoCambioFinal;

			set
			{
				if (DateTime.Equals(this.dataDoCambioFinal, value)) return;

				this.dataDoCambioFinal = value;
				this.OnPropertyChanged(NomesDasPropriedades.DataDoCambioFinal);
			}
		}

		private decimal taxaDeCambioInicial;
		public decimal TaxaDeCambioInicial
		{
			get => this.taxaDeCambioInicial;

			set
			{
				if (decimal.Equals(this.taxaDeCambioInicial, value)) return;

				this.taxaDeCambioInicial = value;
				this.OnPropertyChanged(NomesDasPropriedades.TaxaDeCambioInicial);
			}
		}

		private decimal taxaDeCambioFinal;
		public decimal TaxaDeCambioFinal
		{
			get => this.taxaDeCambioFinal;

			set
			{
				if (decimal.Equals(this.taxaDeCambioFinal, value)) return;

				this.taxaDeCambioFinal = value;
				this.OnPropertyChanged(NomesDasPropriedades.TaxaDeCambioFinal);
			}
		}

		private decimal valorPrincipalAoCambioInicial;
		public decimal ValorPrincipalAoCambioInicial
		{
			get => this.valorPrincipalAoCambioInicial;

			set
			{
				if (decimal.Equals(this.valorPrincipalAoCambioInicial, value)) return;

				this.valorPrincipalAoCambioInicial = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorPrincipalAoCambioInicial);
			}
		}

		private decimal valorDosJurosAoCambioInicial;
		public decimal ValorDosJurosAoCambioInicial
		{
			get => this.valorDosJurosAoCambioInicial;

			set
			{
				if (decimal.Equals(this.valorDosJurosAoCambioInicial, value)) return;

				this.valorDosJurosAoCambioInicial = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorDosJurosAoCambioInicial);
			}
		}

		private decimal valorTotalAoCambioInicial;
		public decimal ValorTotalAoCambioInicial
		{
			get => this.valorTotalAoCambioInicial;
			set
			{
				if (decimal.Equals(this.valorTotalAoCambioInicial, value)) return;
				this.valorTotalAoCambioInicial = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorTotalAoCambioInicial);
			}
		}

		private decimal valorPrincipalAoCambioFinal;
		public decimal ValorPrincipalAoCambioFinal
		{
			get => this.valorPrincipalAoCambioFinal;

			set
			{
				if (decimal.Equals(this.valorPrincipalAoCambioFinal, value)) return;

				this.valorPrincipalAoCambioFinal = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorPrincipalAoCambioFinal);
			}
		}

		private decimal valorDosJurosAoCambioFinal;
		public decimal ValorDosJurosAoCambioFinal
		{
			get => this.valorDosJurosAoCambioFinal;

			set
			{
				if (decimal.Equals(this.valorDosJurosAoCambioFinal, value)) return;

				this.valorDosJurosAoCambioFinal = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorDosJurosAoCambioFinal);
			}
		}

		private decimal valorTotalAoCambioFinal;
		public decimal ValorTotalAoCambioFinal
		{
			get => this.valorTotalAoCambioFinal;

			set
			{
				if (decimal.Equals(this.valorTotalAoCambioFinal, value)) return;

				this.valorTotalAoCambioFinal = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorTotalAoCambioFinal);
			}
		}

		private decimal valorDaVariacaoCambialDoPrincipal;
		public decimal ValorDaVariacaoCambialDoPrincipal
		{
			get => this.valorDaVariacaoCambialDoPrincipal;

			set
			{
				if (decimal.Equals(this.valorDaVariacaoCambialDoPrincipal, value)) return;

				this.valorDaVariacaoCambialDoPrincipal = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorDaVariacaoCambialDoPrincipal);
			}
		}

		private decimal valorDaVariacaoCambialDosJuros;
		public decimal ValorDaVariacaoCambialDosJuros
		{
			get => this.valorDaVariacaoCambialDosJuros;

			set
			{
				if (decimal.Equals(this.valorDaVariacaoCambialDosJuros, value)) return;

				this.valorDaVariacaoCambialDosJuros = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorDaVariacaoCambialDosJuros);
			}
		}

		private decimal valorDaVariacaoCambialTotal;
		public decimal ValorDaVariacaoCambialTotal
		{
			get => this.valorDaVariacaoCambialTotal;

			set
			{
				if (decimal.Equals(this.valorDaVariacaoCambialTotal, value)) return;

				this.valorDaVariacaoCambialTotal = value;
				this.OnPropertyChanged(NomesDasPropriedades.ValorDaVariacaoCambialTotal);
			}
		}

		private int idSituacaoDoCambio;
		public int IdSituacaoDoCambio
		{
			get { return this.idSituacaoDoCambio; }
			set
			{
				if (this.idSituacaoDoCambio == value)
					return;
				this.idSituacaoDoCambio = value;
				// IsCambioFixado is computed from this id, so its notification is raised alongside
				// the id's own.
				this.OnPropertyChanged(NomesDasPropriedades.IsCambioFixado);
				this.OnPropertyChanged(NomesDasPropriedades.IdSituacaoDoCambio);
			}
		}

		/// <summary>
		/// True only when the situation id equals the id of the Fixado situation; no field backs
		/// it.
		/// </summary>
		public bool IsCambioFixado => IdSituacaoDoCambio == SituacaoDeCambioVO.Fixado.Id;

		private MoedaBO moeda;
		public MoedaBO Moeda
		{
			get
			{
				// The cached currency is reused until IdMoeda changes, which resets it to null.
				if (this.moeda != null)
					return moeda;

				// If the lookup returns null, the exception below is thrown and the cache stays
				// null, so every later read repeats the lookup.
				this.moeda = this.repositorio.Moedas.ConsultaMoeda(this.idMoeda);

				if (this.moeda == null)
					throw new Exception("Moeda não encontrada!");

				// The loaded currency gets this document's repository only if it has none of its
				// own yet.
				this.moeda.Repositorio = this.moeda.Repositorio ?? this.repositorio;

				return this.moeda;
			}
		}



		#endregion



		#region | Métodos |

		/// <summary>
		/// Assignments run in the order written, so a listener reacting to an early notification
		/// still sees the later fields with their old values. Derived amounts are copied from the
		/// DTO as given; Calcula is not called. A changed IdMoeda clears the cached currency. A
		/// null DTO or a null SituacaoDoCambio throws NullReferenceException partway through, after
		/// the earlier fields are already set.
		/// </summary>
		public void Atualiza(DataTransfer.DTO.DocumentoEmMoedaEstrangeiraDTO documentoDTO)
		{
			this.DataDoCambioFinal = documentoDTO.DataDoCambioFinal;
			this.DataDoCambioInicial = documentoDTO.DataDoCambioInicial;
			this.IdDocumento = documentoDTO.IdDocumento;
			this.IdMoeda = documentoDTO.IdMoeda;
			this.IdSituacaoDoCambio = documentoDTO.SituacaoDoCambio.Id;
			this.TaxaDeCambioFinal = documentoDTO.TaxaDeCambioFinal;
			this.TaxaDeCambioInicial = documentoDTO.TaxaDeCambioInicial;
			this.TimeStamp = documentoDTO.TimeStamp;
			this.TipoDeDocumento = documentoDTO.TipoDeDocumento;
			this.ValorDaVariacaoCambialDoPrincipal = documentoDTO.ValorDaVariacaoCambialDoPrincipal;
			this.ValorDaVariacaoCambialDosJuros = documentoDTO.ValorDaVariacaoCambialDosJuros;
			this.ValorDaVariacaoCambialTotal = documentoDTO.ValorDaVariacaoCambialTotal;
			this.ValorDosJuros = documentoDTO.ValorDosJuros;
			this.ValorDosJurosAoCambioFinal = documentoDTO.ValorDosJurosAoCambioFinal;
			this.ValorDosJurosAoCambioInicial = documentoDTO.ValorDosJurosAoCambioInicial;
			this.ValorPrincipal = documentoDTO.ValorPrincipal;
			this.ValorPrincipalAoCambioFinal = documentoDTO.ValorPrincipalAoCambioFinal;
			this.ValorPrincipalAoCambioInicial = documentoDTO.ValorPrincipalAoCambioInicial;
			this.ValorTotal = documentoDTO.ValorTotal;
			this.ValorTotalAoCambioFinal = documentoDTO.ValorTotalAoCambioFinal;
			this.ValorTotalAoCambioInicial = documentoDTO.ValorTotalAoCambioInicial;
		}
		/// <summary>
		/// ValorTotal must be set first because the total conversions read it. Each conversion uses
		/// decimal.Round to 2 places, which rounds midpoints to even, and each variation is a
		/// difference of already rounded values. Example: principal 100, interest 10.5, rates
		/// 5.1234 and 5.2 give a total of 110.5 and converted principal 512.34 and 520.00.
		/// Converted interest is 53.80 and 54.60, and the converted total is 566.14 and 574.60. The
		/// variations are 7.66, 0.80 and 8.46.
		/// </summary>
		public void Calcula()
		{
			this.ValorTotal = this.ValorPrincipal + this.ValorDosJuros;

			this.ValorPrincipalAoCambioInicial = decimal.Round(this.ValorPrincipal * this.TaxaDeCambioInicial, 2);
			this.ValorPrincipalAoCambioFinal = decimal.Round(this.ValorPrincipal * this.TaxaDeCambioFinal, 2);

			this.ValorDosJurosAoCambioInicial = decimal.Round(this.ValorDosJuros * this.TaxaDeCambioInicial, 2);
			this.ValorDosJurosAoCambioFinal = decimal.Round(this.ValorDosJuros * this.TaxaDeCambioFinal, 2);

			// The total is converted on its own rather than summed from the converted parts, so it
			// can differ by a cent. Example: principal 1, interest 1 and rate 0.125 give parts of
			// 0.12 each (0.125 rounds to even), yet a total of 0.25.
			this.ValorTotalAoCambioInicial = decimal.Round(this.ValorTotal * this.TaxaDeCambioInicial, 2);
			this.ValorTotalAoCambioFinal = decimal.Round(this.ValorTotal * this.TaxaDeCambioFinal, 2);

			// A positive variation means the final rate converts to more than the initial one.
			this.ValorDaVariacaoCambialDoPrincipal = this.ValorPrincipalAoCambioFinal - this.ValorPrincipalAoCambioInicial;
			this.ValorDaVariacaoCambialDosJuros = this.ValorDosJurosAoCambioFinal - this.ValorDosJurosAoCambioInicial;
			this.ValorDaVariacaoCambialTotal = this.ValorTotalAoCambioFinal - this.ValorTotalAoCambioInicial;
		}

		/// <summary>
		/// This handler is meant for a PropertyChanged event; every property name other than "Id"
		/// is ignored.
		/// </summary>
		public void OrigemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Id")
				return;

			try
			{
				// Reads the sender's public Id property by reflection, so any sender type with an
				// int Id works.
				this.IdDocumento = (int)sender.GetType().GetProperty("Id").GetValue(sender, null);
			}
			catch
			{ }
		}

		#endregion

	}
}
