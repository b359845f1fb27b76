/*
 * Maps a saved cash-flow filter owned by a user to the FiltroDeFluxoDeCaixa table through LINQ to
 * SQL. The mapped columns are its name, last-change date, four inclusion flags and a due-date
 * criterion. The user name and item list are carried but not mapped. Every setter compares against
 * the current value and calls onPropertyChanged only on a real change, so subscribers see one
 * event per effective assignment.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Newtonsoft.Json;

namespace Domain.entity
{
	[Table(Name = "FiltroDeFluxoDeCaixa")]
	public class FiltroDeFluxoDeCaixaEntity : BasicEntity
	{
		int _id;
		byte[] _timestamp;
		string _nome;
		int _idUsuario;
		DateTime _dataAlteracao;
		bool _considerarOrdensDeCompra;
		bool _considerarServicosAFaturar;
		bool _considerarContasAPagarVencidas;
		bool _considerarContasAReceberVencidas;
		int _criterioVencimento;
		string _nomeDoUsuario;
		List<ItemDeFiltroDeFluxoDeCaixa> _itens;

		#region Propriedades

		[Column(IsPrimaryKey = true, IsDbGenerated = true)]
		public override int Id
		{
			get { return this._id; }
			set
			{
				if (this._id != value)
				{
					this._id = value;
					this.onPropertyChanged(NomesDasPropriedades.Id);
				}
			}
		}

		/// <summary>
		/// Version column used for optimistic concurrency. Arrays are compared by reference here,
		/// so a new array with equal content still raises the notification.
		/// </summary>
		[Column(IsVersion = true)]
		public override byte[] TimeStamp
		{
			get { return this._timestamp; }
			set
			{
				if (!Object.Equals(this._timestamp, value))
				{
					this._timestamp = value;
					this.onPropertyChanged(NomesDasPropriedades.TimeStamp);
				}
			}
		}

		[Column]
		public string Nome
		{
			get { return this._nome; }
			set
			{
				if (!String.Equals(this._nome, value))
				{
					this._nome = value;
					this.onPropertyChanged(NomesDasPropriedades.Nome);
				}
			}
		}

		[Column]
		public int IdUsuario
		{
			get { return this._idUsuario; }
			set
			{
				if (this._idUsuario != value)
				{
					this._idUsuario = value;
					this.onPropertyChanged(NomesDasPropriedades.IdUsuario);
				}
			}
		}

		[Column]
		public DateTime DataAlteracao
		{
			get { return this._dataAlteracao; }
			set
			{
				// DateTime.Equals compares ticks only and ignores Kind. Reassigning the same
				// instant with a different Kind therefore neither stores the value nor notifies.
				if (!DateTime.Equals(this._dataAlteracao, value))
				{
					// SpecifyKind relabels the value as UTC without shifting it. For example, a
					// local 10:00 is stored as 10:00 UTC.
					this._dataAlteracao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
					this.onPropertyChanged(NomesDasPropriedades.DataAlteracao);
				}
			}
		}

		/// <summary>
		/// The DbType override declares the column as smallint while the property stays bool. The
		/// same applies to the three flags that follow.
		/// </summary>
		[Column(DbType = "smallint")]
		public bool ConsiderarOrdensDeCompra
		{
			get { return this._considerarOrdensDeCompra; }
			set
			{
				if (this._considerarOrdensDeCompra != value)
				{
					this._considerarOrdensDeCompra = value;
					this.onPropertyChanged(NomesDasPropriedades.ConsiderarOrdensDeCompra);
				}
			}
		}

		[Column(DbType = "smallint")]
		public bool ConsiderarServicosAFaturar
		{
			get { return this._considerarServicosAFaturar; }
			set
			{
				if (this._considerarServicosAFaturar != value)
				{
					this._considerarServicosAFaturar = value;
					this.onPropertyChanged(NomesDasPropriedades.ConsiderarServicosAFaturar);
				}
			}
		}

		[Column(DbType = "smallint")]
		public bool ConsiderarContasAPagarVencidas
		{
			get { return this._considerarContasAPagarVencidas; }
			set
			{
				if (this._considerarContasAPagarVencidas != value)
				{
					this._considerarContasAPagarVencidas = value;
					this.onPropertyChanged(NomesDasPropriedades.ConsiderarContasAPagarVencidas);
				}
			}
		}

		[Column(DbType = "smallint")]
		public bool ConsiderarContasAReceberVencidas
		{
			get { return this._considerarContasAReceberVencidas; }
			set
			{
				if (this._considerarContasAReceberVencidas != value)
				{
					this._considerarContasAReceberVencidas = value;
					this.onPropertyChanged(NomesDasPropriedades.ConsiderarContasAReceberVencidas);
				}
			}
		}

		/// <summary>
		/// The criterion is an int held in a smallint column, so values outside the smallint range
		/// cannot be stored.
		/// </summary>
		[Column(DbType = "smallint")]
		public int CriterioVencimento
		{
			get { return this._criterioVencimento; }
			set
			{
				if (this._criterioVencimento != value)
				{
					this._criterioVencimento = value;
					this.onPropertyChanged(NomesDasPropriedades.CriterioVencimento);
				}
			}
		}

		/// <summary>
		/// NomeDoUsuario and Itens have no Column attribute, so LINQ to SQL neither loads nor saves
		/// them.
		/// </summary>
		public string NomeDoUsuario
		{
			get { return this._nomeDoUsuario; }
			set
			{
				if (!String.Equals(this._nomeDoUsuario, value))
				{
					this._nomeDoUsuario = value;
					this.onPropertyChanged(NomesDasPropriedades.NomeDoUsuario);
				}
			}
		}

		public List<ItemDeFiltroDeFluxoDeCaixa> Itens
		{
			get { return this._itens; }
			set
			{
				// Object.Equals compares lists by reference. Adding or removing items in the
				// existing list raises no notification; only assigning a different list does.
				if (!Object.Equals(this._itens, value))
				{
					this._itens = value;
					this.onPropertyChanged(NomesDasPropriedades.Itens);
				}
			}
		}
		#endregion
	}
}
