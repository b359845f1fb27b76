/*
 * Maps a column-visibility preference to a database table with LINQ to SQL: one row ties a user
 * id, a screen name and a column name to a visible flag. Setters raise SendPropertyChanged only on
 * a real change, with screen and column names compared ordinally and case-sensitively. Copia and
 * Clona duplicate a record field by field, Id and TimeStamp included.
 */
namespace Domain.entity
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;

	[Table]
	public class PreferenciaDeColuna : BasicEntity
	{
		private int _Id;
		private System.Byte[] _TimeStamp;
		private int _IdUsuario;
		private string _NomeDaTela;
		private string _NomeDaColuna;
		private bool _IsVisivel;
		
		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this._Id = value;
					this.SendPropertyChanged(NomesDePropriedades.Id);
				}
			}
		}
		
		[Column(IsVersion=true)]
		public override System.Byte[] TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}
			set
			{
				if ((object.Equals(this._TimeStamp, value) == false))
				{
					this._TimeStamp = value;
					this.SendPropertyChanged(NomesDePropriedades.TimeStamp);
				}
			}
		}
		
		[Column]
		public int IdUsuario
		{
			get
			{
				return this._IdUsuario;
			}
			set
			{
				if ((this._IdUsuario != value))
				{
					this._IdUsuario = value;
					this.SendPropertyChanged(NomesDePropriedades.IdUsuario);
				}
			}
		}
		
		[Column]
		public string NomeDaTela
		{
			get
			{
				return this._NomeDaTela;
			}
			set
			{
				if ((string.Equals(this._NomeDaTela, value, StringComparison.Ordinal) == false))
				{
					this._NomeDaTela = value;
					this.SendPropertyChanged(NomesDePropriedades.NomeDaTela);
				}
			}
		}
		
		[Column]
		public string NomeDaColuna
		{
			get
			{
				return this._NomeDaColuna;
			}
			set
			{
				if ((string.Equals(this._NomeDaColuna, value, StringComparison.Ordinal) == false))
				{
					this._NomeDaColuna = value;
					this.SendPropertyChanged(NomesDePropriedades.NomeDaColuna);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool IsVisivel
		{
			get
			{
				return this._IsVisivel;
			}
			set
			{
				if ((this._IsVisivel != value))
				{
					this._IsVisivel = value;
					this.SendPropertyChanged(NomesDePropriedades.IsVisivel);
				}
			}
		}

		/// <summary>
		/// Writes each of the six mapped properties through its setter, so destino raises a
		/// notification for every value that differs; the TimeStamp array reference is shared, not
		/// duplicated, and a null origem or destino throws NullReferenceException.
		/// </summary>
		public static void Copia(PreferenciaDeColuna origem, PreferenciaDeColuna destino)
		{
            destino.Id = origem.Id;
            destino.IdUsuario = origem.IdUsuario;
            destino.IsVisivel = origem.IsVisivel;
            destino.NomeDaColuna = origem.NomeDaColuna;
            destino.NomeDaTela = origem.NomeDaTela;
            destino.TimeStamp = origem.TimeStamp;
        }

        /// <summary>
        /// The clone carries the same primary key and row version as this instance, so it stands
        /// for the same row rather than a new record.
        /// </summary>
        public PreferenciaDeColuna Clona()
        {
            var clone = new PreferenciaDeColuna();
            Copia(this, clone);
            return clone;
        }
    }
}
