/*
 * Maps one receipt against an account receivable for LINQ to SQL and tracks edits to it. Each
 * setter stores a value and calls SinalizaModificacao with its Property member only when the value
 * differs from the stored one. The amount setters also report ValorParaRecebimento, which is
 * computed from them. The IdMovimentacaoFinanceira setter also reports IsRecebidoPorAdiantamento,
 * which is computed from that id. Properties without [Column] are not mapped and exist only in
 * memory: the client, due date, document, parcel and account descriptions.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table]
	public class RecebimentoDeTitulo : BasicEntity
	{
		#region Fields
		
		int id;
		/// <summary>
		/// The database assigns this key on insert; it is 0 until then.
		/// </summary>
		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id
		{
			get { return this.id; }
			set
			{
				var oldValue = this.id;
				if (oldValue != value)
				{
					this.id = value;
					this.SinalizaModificacao(Property.Id);
				}
			}
		}

		byte[] timeStamp;
		/// <summary>
		/// Version column used by LINQ to SQL for concurrency checks. object.Equals on the array
		/// compares references, not bytes.
		/// </summary>
		[Column(IsVersion=true)]
		public override byte[] TimeStamp
		{
			get { return this.timeStamp; }
			set
			{
				var oldValue = this.timeStamp;
				if (!object.Equals(oldValue, value))
				{
					this.timeStamp = value;
					this.SinalizaModificacao(Property.TimeStamp);
				}
			}
		}

		int idContaAReceber;
		/// <summary>
		/// Non-nullable mapped column, so a receipt always carries an id value, 0 when it was never
		/// set.
		/// </summary>
		[Column]
		public int IdContaAReceber
		{
			get { return this.idContaAReceber; }
			set
			{
				var oldValue = this.idContaAReceber;
				if (oldValue != value)
				{
					this.idContaAReceber = value;
					this.SinalizaModificacao(Property.IdContaAReceber);
				}
			}
		}

		DateTime dataRecebimento;
		[Column]
		public DateTime DataRecebimento
		{
			get { return this.dataRecebimento; }
			set
			{
				// SpecifyKind relabels without converting: a 10:00 Local value becomes 10:00 Utc
				// with the same ticks. It runs before the comparison, and DateTime.Equals compares
				// ticks only, so reassigning the same moment with a different Kind registers no
				// change.
				value = DateTime.SpecifyKind(value, DateTimeKind.Utc);
				var oldValue = this.dataRecebimento;
				if (!DateTime.Equals(oldValue, value))
				{
					this.dataRecebimento = value;
					this.SinalizaModificacao(Property.DataRecebimento);
				}
			}
		}

		int? idContaCorrente;
		[Column]
		public int? IdContaCorrente
		{
			get { return this.idContaCorrente; }
			set
			{
				var oldValue = this.idContaCorrente;
				// Nullable comparison, so clearing the account (any value to null) counts as a
				// change.
				if (oldValue != value)
				{
					this.idContaCorrente = value;
					this.SinalizaModificacao(Property.IdContaCorrente);
				}
			}
		}
				
		int? idMovimentacaoFinanceira;
		[Column]
		public int? IdMovimentacaoFinanceira
		{
			get { return this.idMovimentacaoFinanceira; }
			set
			{
				var oldValue = this.idMovimentacaoFinanceira;
				if (oldValue != value)
				{
					this.idMovimentacaoFinanceira = value;
					// IsRecebidoPorAdiantamento depends only on whether this id is null, so it is
					// reported together with it.
					this.SinalizaModificacao(Property.IsRecebidoPorAdiantamento);
					this.SinalizaModificacao(Property.IdMovimentacaoFinanceira);
				}
			}
		}
		
		decimal valorPrincipal;
		[Column]
		public decimal ValorPrincipal
		{
			get { return this.valorPrincipal; }
			set
			{
				var oldValue = this.valorPrincipal;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorPrincipal = value;
					// ValorParaRecebimento is derived from this amount, so it is reported along
					// with the field itself.
					this.SinalizaModificacao(Property.ValorParaRecebimento);
					this.SinalizaModificacao(Property.ValorPrincipal);
				}
			}
		}
		
		decimal valorDosJuros;
		[Column]
		public decimal ValorDosJuros
		{
			get { return this.valorDosJuros; }
			set
			{
				var oldValue = this.valorDosJuros;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorDosJuros = value;
					this.SinalizaModificacao(Property.ValorParaRecebimento);
					this.SinalizaModificacao(Property.ValorDosJuros);
				}
			}
		}
		
		decimal valorDaMulta;
		[Column]
		public decimal ValorDaMulta
		{
			get { return this.valorDaMulta; }
			set
			{
				var oldValue = this.valorDaMulta;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorDaMulta = value;
					this.SinalizaModificacao(Property.ValorParaRecebimento);
					this.SinalizaModificacao(Property.ValorDaMulta);
				}
			}
		}
		
		decimal valorDeOutrosAcrescimos;
		[Column]
		public decimal ValorDeOutrosAcrescimos
		{
			get { return this.valorDeOutrosAcrescimos; }
			set
			{
				var oldValue = this.valorDeOutrosAcrescimos;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorDeOutrosAcrescimos = value;
					this.SinalizaModificacao(Property.ValorParaRecebimento);
					this.SinalizaModificacao(Property.ValorDeOutrosAcrescimos);
				}
			}
		}
		
		decimal valorDaVariacaoCambial;
		[Column]
		public decimal ValorDaVariacaoCambial
		{
			get { return this.valorDaVariacaoCambial; }
			set
			{
				var oldValue = this.valorDaVariacaoCambial;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorDaVariacaoCambial = value;
					this.SinalizaModificacao(Property.ValorParaRecebimento);
					this.SinalizaModificacao(Property.ValorDaVariacaoCambial);
				}
			}
		}
		
		decimal valorDosDescontos;
		[Column]
		public decimal ValorDosDescontos
		{
			get { return this.valorDosDescontos; }
			set
			{
				var oldValue = this.valorDosDescontos;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorDosDescontos = value;
					this.SinalizaModificacao(Property.ValorParaRecebimento);
					this.SinalizaModificacao(Property.ValorDosDescontos);
				}
			}
		}
		
		decimal valorRecebido;
		[Column]
		public decimal ValorRecebido
		{
			get { return this.valorRecebido; }
			set
			{
				var oldValue = this.valorRecebido;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorRecebido = value;
					// Only this property is reported because ValorRecebido is not part of the
					// ValorParaRecebimento formula.
					this.SinalizaModificacao(Property.ValorRecebido);
				}
			}
		}
		
		string numeroDoCheque;
		[Column]
		public string NumeroDoCheque
		{
			get { return this.numeroDoCheque; }
			set
			{
				var oldValue = this.numeroDoCheque;
				// Ordinal comparison treats null and empty as different values, so switching
				// between them is reported.
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.numeroDoCheque = value;
					this.SinalizaModificacao(Property.NumeroDoCheque);
				}
			}
		}
		
		int idCliente;
		/// <summary>
		/// Not mapped to a column; LINQ to SQL neither loads nor saves it, so it must be filled
		/// separately.
		/// </summary>
		public int IdCliente
		{
			get { return this.idCliente; }
			set
			{
				var oldValue = this.idCliente;
				if (oldValue != value)
				{
					this.idCliente = value;
					this.SinalizaModificacao(Property.IdCliente);
				}
			}
		}
		
		int idAnoAgricola;
		public int IdAnoAgricola
		{
			get { return this.idAnoAgricola; }
			set
			{
				var oldValue = this.idAnoAgricola;
				if (oldValue != value)
				{
					this.idAnoAgricola = value;
					this.SinalizaModificacao(Property.IdAnoAgricola);
				}
			}
		}
		
		string nomeDoCliente;
		public string NomeDoCliente
		{
			get { return this.nomeDoCliente; }
			set
			{
				var oldValue = this.nomeDoCliente;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.nomeDoCliente = value;
					this.SinalizaModificacao(Property.NomeDoCliente);
				}
			}
		}
		
		DateTime dataVencimento;
		/// <summary>
		/// Unlike DataRecebimento, this setter does not force the Kind to Utc, so the value keeps
		/// whatever Kind it was given.
		/// </summary>
		public DateTime DataVencimento
		{
			get { return this.dataVencimento; }
			set
			{
				var oldValue = this.dataVencimento;
				if (!DateTime.Equals(oldValue, value))
				{
					this.dataVencimento = value;
					this.SinalizaModificacao(Property.DataVencimento);
				}
			}
		}
		
		string numeroDocumento;
		public string NumeroDocumento
		{
			get { return this.numeroDocumento; }
			set
			{
				var oldValue = this.numeroDocumento;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.numeroDocumento = value;
					this.SinalizaModificacao(Property.NumeroDocumento);
				}
			}
		}
		
		string numeroParcela;
		public string NumeroParcela
		{
			get { return this.numeroParcela; }
			set
			{
				var oldValue = this.numeroParcela;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.numeroParcela = value;
					this.SinalizaModificacao(Property.NumeroParcela);
				}
			}
		}
		
		public decimal ValorParaRecebimento
		{
			// Discounts subtract and every other adjustment adds. Example: principal 1000,
			// descontos 50, multa 20, juros 10, outros acréscimos 5 and variação cambial -3 give
			// 1000 - 50 + 20 + 10 + 5 - 3 = 982. Nothing here bounds the result, so large
			// discounts can make it negative.
			get { return this.ValorPrincipal - this.ValorDosDescontos + this.ValorDaMulta + this.ValorDosJuros + this.ValorDeOutrosAcrescimos + this.ValorDaVariacaoCambial; }
		}
		
		public bool IsRecebidoPorAdiantamento
		{
			// True when no financial movement is linked. A null IdMovimentacaoFinanceira gives
			// true, and any id, including 0, gives false.
			get { return !this.IdMovimentacaoFinanceira.HasValue; }
		}
		
		string descricaoDaContaCorrente;
		public string DescricaoDaContaCorrente
		{
			get { return this.descricaoDaContaCorrente; }
			set
			{
				var oldValue = this.descricaoDaContaCorrente;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.descricaoDaContaCorrente = value;
					this.SinalizaModificacao(Property.DescricaoDaContaCorrente);
				}
			}
		}
		
		string situacaoDaMovimentacaoFinanceira;
		/// <summary>
		/// Unmapped text kept in memory. It is compared ordinally, so a change in case alone is
		/// reported.
		/// </summary>
		public string SituacaoDaMovimentacaoFinanceira
		{
			get { return this.situacaoDaMovimentacaoFinanceira; }
			set
			{
				var oldValue = this.situacaoDaMovimentacaoFinanceira;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.situacaoDaMovimentacaoFinanceira = value;
					this.SinalizaModificacao(Property.SituacaoDaMovimentacaoFinanceira);
				}
			}
		}

		
		#endregion Fields
	}
}
