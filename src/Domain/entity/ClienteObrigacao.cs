/*
 * Maps a client-to-obligation link row for LINQ to SQL. It holds the obligation id, the client id,
 * an optional user, day, starting month and year, and an e-mail. It also carries unmapped display
 * fields for selection, client name, CnpjCpf and user name. Each setter stores the value and
 * raises onPropertyChanged only when the value actually changes. ObrigacaoBOChanged can be
 * subscribed to another object's property-change event, so that an Id assigned on that object
 * flows into IdObrigacao.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table]
	public class ClienteObrigacao : BasicEntity
	{
		int _id;
		byte[] _timestamp;
		int _idObrigacao;
		int _idCliente;
		int? _idUsuario;
		int? _dia;
		int? _mesInicial;
		int? _anoInicial;
		string _email;
		bool _selecionado;
		string _nomeDoCliente;
		string _cnpjCpfDoCliente;
		string _nomeDoUsuario;

		#region Propriedades

		/// <summary>
		/// The database generates Id, so it is filled in after insert and this setter's
		/// notification fires at that point.
		/// </summary>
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
		/// LINQ to SQL uses this version column for optimistic concurrency checks. Object.Equals
		/// compares arrays by reference, so assigning a new array with the same bytes still raises
		/// the notification.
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
		public int IdObrigacao
		{
			get { return this._idObrigacao; }
			set
			{
				if (this._idObrigacao != value)
				{
					this._idObrigacao = value;
					this.onPropertyChanged(NomesDasPropriedades.IdObrigacao);
				}
			}
		}

		[Column]
		public int IdCliente
		{
			get { return this._idCliente; }
			set
			{
				if (this._idCliente != value)
				{
					this._idCliente = value;
					this.onPropertyChanged(NomesDasPropriedades.IdCliente);
				}
			}
		}

		[Column]
		public int? IdUsuario
		{
			get { return this._idUsuario; }
			set
			{
				// Nullable.Equals treats two nulls as equal and null versus any value as
				// different, so clearing a value that was set raises the notification.
				if (!Nullable.Equals(this._idUsuario, value))
				{
					this._idUsuario = value;
					this.onPropertyChanged(NomesDasPropriedades.IdUsuario);
				}
			}
		}

		[Column]
		public int? Dia
		{
			get { return this._dia; }
			set
			{
				if (!Nullable.Equals(this._dia, value))
				{
					this._dia = value;
					this.onPropertyChanged(NomesDasPropriedades.Dia);
				}
			}
		}

		[Column]
		public int? MesInicial
		{
			get { return this._mesInicial; }
			set
			{
				if (!Nullable.Equals(this._mesInicial, value))
				{
					this._mesInicial = value;
					this.onPropertyChanged(NomesDasPropriedades.MesInicial);
				}
			}
		}

		[Column]
		public int? AnoInicial
		{
			get { return this._anoInicial; }
			set
			{
				if (!Nullable.Equals(this._anoInicial, value))
				{
					this._anoInicial = value;
					this.onPropertyChanged(NomesDasPropriedades.AnoInicial);
				}
			}
		}

		[Column]
		public string Email
		{
			get { return this._email; }
			set
			{
				if (!String.Equals(this._email, value))
				{
					this._email = value;
					this.onPropertyChanged(NomesDasPropriedades.Email);
				}
			}
		}

		/// <summary>
		/// From here on, properties have no Column attribute. LINQ to SQL neither reads nor writes
		/// them, so the caller must fill them.
		/// </summary>
		public bool Selecionado
		{
			get { return this._selecionado; }
			set
			{
				if (this._selecionado != value)
				{
					this._selecionado = value;
					this.onPropertyChanged(NomesDasPropriedades.Selecionado);
				}
			}
		}

		public string NomeDoCliente
		{
			get { return this._nomeDoCliente; }
			set
			{
				if (!String.Equals(this._nomeDoCliente, value))
				{
					this._nomeDoCliente = value;
					this.onPropertyChanged(NomesDasPropriedades.NomeDoCliente);
				}
			}
		}

		public string CnpjCpfDoCliente
		{
			get { return this._cnpjCpfDoCliente; }
			set
			{
				if (!String.Equals(this._cnpjCpfDoCliente, value))
				{
					this._cnpjCpfDoCliente = value;
					this.onPropertyChanged(NomesDasPropriedades.CnpjCpfDoCliente);
				}
			}
		}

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

		#endregion

		// Eventos

		public void ObrigacaoBOChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change to the sender's Id matters here. Any other property change leaves
			// IdObrigacao untouched.
			if (e.PropertyName != "Id")
				return;

			try
			{
				// Reflection lets any sender with an int Id property work. A missing property, a
				// null value or a non-int type throws, and the empty catch then leaves IdObrigacao
				// unchanged.
				this.IdObrigacao = (int)sender.GetType().GetProperty("Id").GetValue(sender, null);
			}
			catch { }
		}
	}
}
