/*
 * Maps a service row for LINQ to SQL and tracks edits through SinalizaModificacao, which each
 * setter calls only when it receives a different value. NomeEUnidade and CaptionAtivo are
 * computed. The setters of the properties they read (Nome, AbreviaturaDaUnidadeDeMedida and Ativo)
 * therefore report them as well.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table]
	public class Servico : BasicEntity
	{
		#region Fields
		
		int id;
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
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.nome = value;
					// NomeEUnidade is built from this name, so it is reported alongside it.
					this.SinalizaModificacao(Property.NomeEUnidade);
					this.SinalizaModificacao(Property.Nome);
				}
			}
		}
				
		int? idUnidadeDeMedida;
		/// <summary>
		/// Nullable foreign id: null to 0 counts as a change.
		/// </summary>
		[Column]
		public int? IdUnidadeDeMedida
		{
			get { return this.idUnidadeDeMedida; }
			set
			{
				var oldValue = this.idUnidadeDeMedida;
				if (oldValue != value)
				{
					this.idUnidadeDeMedida = value;
					this.SinalizaModificacao(Property.IdUnidadeDeMedida);
				}
			}
		}
		
		bool ativo;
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
					this.SinalizaModificacao(Property.CaptionAtivo);
					this.SinalizaModificacao(Property.Ativo);
				}
			}
		}
		
		decimal valorUnitario;
		[Column]
		public decimal ValorUnitario
		{
			get { return this.valorUnitario; }
			set
			{
				var oldValue = this.valorUnitario;
				if (!decimal.Equals(oldValue, value))
				{
					this.valorUnitario = value;
					this.SinalizaModificacao(Property.ValorUnitario);
				}
			}
		}
		
		string abreviaturaDaUnidadeDeMedida;
		/// <summary>
		/// Unmapped, so LINQ to SQL does not load or save it and the abbreviation is filled
		/// separately. It also feeds NomeEUnidade.
		/// </summary>
		public string AbreviaturaDaUnidadeDeMedida
		{
			get { return this.abreviaturaDaUnidadeDeMedida; }
			set
			{
				var oldValue = this.abreviaturaDaUnidadeDeMedida;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.abreviaturaDaUnidadeDeMedida = value;
					this.SinalizaModificacao(Property.NomeEUnidade);
					this.SinalizaModificacao(Property.AbreviaturaDaUnidadeDeMedida);
				}
			}
		}
		
		public string CaptionAtivo
		{
			// Read-only text derived from Ativo; the Ativo setter reports its change.
			get { return this.Ativo ? "Ativo" : "Inativo"; }
		}
		
		public string NomeEUnidade
		{
			get
			{
				var nomeEUnidade = this.Nome;
				// A null or empty abbreviation leaves the bare name, which may itself be null.
				// Example: Nome "Consultoria" with abbreviation "h" gives "Consultoria - h", while
				// abbreviation "" gives "Consultoria".
				if (!string.IsNullOrEmpty(this.AbreviaturaDaUnidadeDeMedida))
				{
					nomeEUnidade = $"{nomeEUnidade} - {this.AbreviaturaDaUnidadeDeMedida}";
				}
				return nomeEUnidade;
			}
		}

		
		#endregion Fields
	}
}
