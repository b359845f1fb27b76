/*
 * Maps one tax row for LINQ to SQL and tracks edits to it. Every property setter compares the
 * incoming value with the stored field. Only when they differ does it store the value and call
 * SinalizaModificacao, inherited from BasicEntity, with the matching Property member, so assigning
 * an unchanged value does nothing. Properties marked [Column] are persisted. The caption,
 * reduced-code and account-name properties carry no attribute, so they live only in memory.
 * CaptionAtivo is computed from Ativo, which is why the Ativo setter reports both.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	/// <summary>
	/// [Table] with no Name maps the class to a table named after the class, Imposto.
	/// </summary>
	[Table]
	public class Imposto : BasicEntity
	{
		#region Fields
		
		int id;
		/// <summary>
		/// IsDbGenerated means the database assigns the key on insert, so a new instance holds 0
		/// until it is submitted.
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
		/// IsVersion makes LINQ to SQL use this column for optimistic concurrency checks on update
		/// and delete. The setter's object.Equals compares array references, so a new array with
		/// the same bytes still counts as a change.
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

		string nome;
		[Column]
		public string Nome
		{
			get { return this.nome; }
			set
			{
				var oldValue = this.nome;
				// Ordinal comparison is case-sensitive, so "abc" to "ABC" registers a change. Null
				// to null does not, while null to empty does.
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.nome = value;
					this.SinalizaModificacao(Property.Nome);
				}
			}
		}
		
		bool ativo;
		/// <summary>
		/// Stored in the database as smallint rather than as a bit column.
		/// </summary>
		[Column(DbType="smallint")]
		public bool Ativo
		{
			get { return this.ativo; }
			set
			{
				var oldValue = this.ativo;
				if (oldValue != value)
				{
					this.ativo = value;
					// CaptionAtivo is reported before Ativo because its text is derived from this
					// field and changes with it.
					this.SinalizaModificacao(Property.CaptionAtivo);
					this.SinalizaModificacao(Property.Ativo);
				}
			}
		}
		
		decimal aliquota;
		[Column]
		public decimal Aliquota
		{
			get { return this.aliquota; }
			set
			{
				var oldValue = this.aliquota;
				// decimal.Equals compares numeric value, so 5.0 replacing 5.00 is not treated as a
				// change.
				if (!decimal.Equals(oldValue, value))
				{
					this.aliquota = value;
					this.SinalizaModificacao(Property.Aliquota);
				}
			}
		}
		
		decimal retencao;
		[Column]
		public decimal Retencao
		{
			get { return this.retencao; }
			set
			{
				var oldValue = this.retencao;
				if (!decimal.Equals(oldValue, value))
				{
					this.retencao = value;
					this.SinalizaModificacao(Property.Retencao);
				}
			}
		}
		
		decimal valorMinimoRetencao;
		[Column]
		public decimal ValorMinimoRetencao
		{
			get { return this.valorMinimoRetencao; }
			set
			{
				var oldValue = this.valorMinimoRetencao;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorMinimoRetencao = value;
					this.SinalizaModificacao(Property.ValorMinimoRetencao);
				}
			}
		}
		
		int? idContaContabilRetencao;
		[Column]
		public int? IdContaContabilRetencao
		{
			get { return this.idContaContabilRetencao; }
			set
			{
				var oldValue = this.idContaContabilRetencao;
				// Nullable comparison: null to 0 counts as a change, null to null does not.
				if (oldValue != value)
				{
					this.idContaContabilRetencao = value;
					this.SinalizaModificacao(Property.IdContaContabilRetencao);
				}
			}
		}
		
		int? idContaContabilDebito;
		[Column]
		public int? IdContaContabilDebito
		{
			get { return this.idContaContabilDebito; }
			set
			{
				var oldValue = this.idContaContabilDebito;
				if (oldValue != value)
				{
					this.idContaContabilDebito = value;
					this.SinalizaModificacao(Property.IdContaContabilDebito);
				}
			}
		}
		
		int? idContaContabilCredito;
		[Column]
		public int? IdContaContabilCredito
		{
			get { return this.idContaContabilCredito; }
			set
			{
				var oldValue = this.idContaContabilCredito;
				if (oldValue != value)
				{
					this.idContaContabilCredito = value;
					this.SinalizaModificacao(Property.IdContaContabilCredito);
				}
			}
		}
		
		bool protegido;
		[Column(DbType="smallint")]
		public bool Protegido
		{
			get { return this.protegido; }
			set
			{
				var oldValue = this.protegido;
				if (oldValue != value)
				{
					this.protegido = value;
					this.SinalizaModificacao(Property.Protegido);
				}
			}
		}
		
		/// <summary>
		/// Mapped non-nullable int, so an unset company id is 0 rather than null.
		/// </summary>
		int idEmpresa;
		[Column]
		public int IdEmpresa
		{
			get { return this.idEmpresa; }
			set
			{
				var oldValue = this.idEmpresa;
				if (oldValue != value)
				{
					this.idEmpresa = value;
					this.SinalizaModificacao(Property.IdEmpresa);
				}
			}
		}
		
		decimal aliquotaFormacaoDePreco;
		[Column]
		public decimal AliquotaFormacaoDePreco
		{
			get { return this.aliquotaFormacaoDePreco; }
			set
			{
				var oldValue = this.aliquotaFormacaoDePreco;
				if (!decimal.Equals(oldValue, value))
				{
					this.aliquotaFormacaoDePreco = value;
					this.SinalizaModificacao(Property.AliquotaFormacaoDePreco);
				}
			}
		}
		
		/// <summary>
		/// Has no [Column] attribute, so LINQ to SQL neither loads nor saves this value; whatever
		/// assigns it must do so apart from the mapped fields.
		/// </summary>
		string captionContaContabilRetencao;
		public string CaptionContaContabilRetencao
		{
			get { return this.captionContaContabilRetencao; }
			set
			{
				var oldValue = this.captionContaContabilRetencao;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.captionContaContabilRetencao = value;
					this.SinalizaModificacao(Property.CaptionContaContabilRetencao);
				}
			}
		}
		
		string captionContaContabilDebito;
		public string CaptionContaContabilDebito
		{
			get { return this.captionContaContabilDebito; }
			set
			{
				var oldValue = this.captionContaContabilDebito;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.captionContaContabilDebito = value;
					this.SinalizaModificacao(Property.CaptionContaContabilDebito);
				}
			}
		}
		
		string captionContaContabilCredito;
		public string CaptionContaContabilCredito
		{
			get { return this.captionContaContabilCredito; }
			set
			{
				var oldValue = this.captionContaContabilCredito;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.captionContaContabilCredito = value;
					this.SinalizaModificacao(Property.CaptionContaContabilCredito);
				}
			}
		}
		
		public string CaptionAtivo
		{
			// Read-only and unmapped. It has no setter, so changes to it are reported from the
			// Ativo setter.
			get { return this.Ativo ? "Ativo" : "Inativo"; }
		}
		
		int codigoReduzidoContaContabilDebito;
		public int CodigoReduzidoContaContabilDebito
		{
			get { return this.codigoReduzidoContaContabilDebito; }
			set
			{
				var oldValue = this.codigoReduzidoContaContabilDebito;
				if (oldValue != value)
				{
					this.codigoReduzidoContaContabilDebito = value;
					this.SinalizaModificacao(Property.CodigoReduzidoContaContabilDebito);
				}
			}
		}
		
		string nomeContaContabilDebito;
		public string NomeContaContabilDebito
		{
			get { return this.nomeContaContabilDebito; }
			set
			{
				var oldValue = this.nomeContaContabilDebito;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.nomeContaContabilDebito = value;
					this.SinalizaModificacao(Property.NomeContaContabilDebito);
				}
			}
		}

		
		#endregion Fields
	}
}
