/*
 * Maps each row of its table through LINQ to SQL, with a database-generated key, a row-version
 * TimeStamp and change-checked column setters, none of which raise PropertyChanged. Two string
 * properties without Column attributes are not persisted. ItemChanged has the shape of a
 * PropertyChangedEventHandler: once attached to another object's PropertyChanged, it copies that
 * object's IdOrdem into IdOrdem and its Id into IdItemOrdem whenever those names are raised,
 * reading both by reflection.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Runtime.CompilerServices;

namespace Domain.entity
{
	[Table]
	public class VersaoDeItemDeOrdemDeCompra : BasicEntity
    {
		int _Id;
		byte[] _TimeStamp;
		/// <summary>
		/// IdOrdem and IdItemOrdem can be kept in step with a source object by ItemChanged while it
		/// is subscribed to that object's PropertyChanged.
		/// </summary>
		private int _IdOrdem;
		private int _IdItemOrdem;
		private int _IdUsuario;
		private int _IdUnidadeDeMedida;
		private DateTime _DataEHora;
		private string _NomeDoItem;
		private decimal _Quantidade;
		private decimal _PrecoUnitario;
		private decimal _ValorDaCompra;
		private string _situacaoDaOrdem;
		private string _Operacao;
		private decimal _Desconto;
		private decimal _ValorBruto;

		[Column(IsPrimaryKey = true, IsDbGenerated = true)]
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
				}
            }
        }
        [Column(IsVersion = true)]
		public override byte[] TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}

			set
			{
				if ((this._TimeStamp != value))
				{
					this._TimeStamp = value;
				}
			}
		}

        [Column]
		public int IdOrdem
		{
			get
			{
				return this._IdOrdem;
			}

			set
			{
				if ((this._IdOrdem != value))
				{
					this._IdOrdem = value;
				}
			}
		}

        [Column]
		public int IdItemOrdem
		{
			get
			{
				return this._IdItemOrdem;
			}

			set
			{
				if ((this._IdItemOrdem != value))
				{
					this._IdItemOrdem = value;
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
				}
			}
		}

        [Column]
		public int IdUnidadeDeMedida
		{
			get
			{
				return this._IdUnidadeDeMedida;
			}

			set
			{
				if ((this._IdUnidadeDeMedida != value))
				{
					this._IdUnidadeDeMedida = value;
				}
			}
		}

		/// <summary>
		/// Stored exactly as assigned, with no time-zone conversion in the setter.
		/// </summary>
		[Column]
		public DateTime DataEHora
		{
			get
			{
				return this._DataEHora;
			}

			set
			{
				if ((this._DataEHora != value))
				{
					this._DataEHora = value;
				}
			}
		}

		[Column]
		public string NomeDoItem
		{
			get
			{
				return this._NomeDoItem;
			}

			set
			{
				if ((this._NomeDoItem != value))
				{
					this._NomeDoItem = value;
				}
			}
		}

		[Column]
		public decimal Quantidade
		{
			get
			{
				return this._Quantidade;
			}

			set
			{
				if ((this._Quantidade != value))
				{
					this._Quantidade = value;
				}
			}
		}

		[Column]
		public decimal PrecoUnitario
		{
			get
			{
				return this._PrecoUnitario;
			}

			set
			{
				if ((this._PrecoUnitario != value))
				{
					this._PrecoUnitario = value;
				}
			}
		}

		[Column]
		public decimal ValorDaCompra
		{
			get
			{
				return this._ValorDaCompra;
			}

			set
			{
				if ((this._ValorDaCompra != value))
				{
					this._ValorDaCompra = value;
				}
			}
		}

		/// <summary>
		/// The lower-case identifier is the mapped member name, so LINQ to SQL uses situacaoDaOrdem
		/// as the column name.
		/// </summary>
		[Column]
		public string situacaoDaOrdem
		{
			get
			{
				return this._situacaoDaOrdem;
			}

			set
			{
				if ((this._situacaoDaOrdem != value))
				{
					this._situacaoDaOrdem = value;
				}
			}
		}

		[Column]
		public string Operacao
		{
			get
			{
				return this._Operacao;
			}

			set
			{
				if ((this._Operacao != value))
				{
					this._Operacao = value;
				}
			}
		}

        [Column]
        public decimal Desconto
        {
            get
            {
                return this._Desconto;
            }

            set
            {
                if ((this._Desconto != value))
                {
                    this._Desconto = value;
                }
            }
        }

        [Column]
        public decimal ValorBruto
        {
            get
            {
                return this._ValorBruto;
            }

            set
            {
                if ((this._ValorBruto != value))
                {
                    this._ValorBruto = value;
                }
            }
        }

        /// <summary>
        /// Unmapped like NomeDaUnidadeDeMedida: not loaded or saved, and set only by code that
        /// assigns it.
        /// </summary>
        string nomeDoUsuario;
        public string NomeDoUsuario
        {
            get { return nomeDoUsuario; }
            set
            {
                nomeDoUsuario = value;
            }
        }

        string nomeDaUnidadeDeMedida;
        public string NomeDaUnidadeDeMedida
        {
            get { return nomeDaUnidadeDeMedida; }
            set
            {
                nomeDaUnidadeDeMedida = value;
            }
        }

        /// <summary>
        /// Expects sender to expose public int properties named IdOrdem and Id. A null sender or
        /// event args, a missing property or a non-int value ends in an exception that the empty
        /// catch swallows, leaving this object unchanged.
        /// </summary>
        public void ItemChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Any property name other than the two cases falls through without effect.
                switch (e.PropertyName)
                {
                    case nameof(IdOrdem):
                        // GetProperty searches the sender's runtime type, so any type with a
                        // public IdOrdem works; the boxed result is unboxed directly to int.
                        this.IdOrdem = (int)sender.GetType().GetProperty(nameof(IdOrdem)).GetValue(sender);
                        break;

                    case nameof(Id):
                        // The sender's Id lands in IdItemOrdem, not in Id: if the source raises
                        // "Id" after its Id becomes 42, IdItemOrdem becomes 42 while this row's
                        // own key stays as it was.
                        this.IdItemOrdem = (int)sender.GetType().GetProperty(nameof(Id)).GetValue(sender);
                        break;

                }
            }
            catch
            {
            }
        }

    }

}
