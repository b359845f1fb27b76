/*
 * Maps an obligation definition to a database table with LINQ to SQL, holding its schedule (day,
 * starting month and year, periodicity), business-day handling, reminder settings and the related
 * ClienteObrigacoes list. Each setter stores a value and calls SendPropertyChanged only when it
 * differs from the current one. The Caption properties are read-only texts derived from those
 * fields; since they are not stored, the setter of every field they read also notifies the
 * caption's name, before its own. Boolean columns are declared with DbType smallint, so the
 * database holds them as small integers.
 */
namespace Domain.entity
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;

	[Table]
	public class Obrigacao : BasicEntity
	{
		private int _Id;
		private System.Byte[] _TimeStamp;
		private string _Nome;
		private bool _Recorrente;
		private string _Periodicidade;
		private bool _DiaUtil;
		private int _Dia;
		private int _MesInicial;
		private int _AnoInicial;
		private bool _AnteciparDiasNaoUteis;
		private bool _DocumentoObrigatorio;
		private string _Observacao;
		private bool _Ativo;
		private string _Tipo;
		private bool _PrazoPorCliente;
		private bool _AvisarCliente;
		private bool _AvisarUsuario;
		private int _DiasPrimeiroAviso;
		private int _DiasSegundoAviso;
		private bool _AvisarClienteAposVencimento;
		private bool _AvisarUsuarioAposVencimento;
		private bool _IsIncluirSabados;
		private bool _IsIncluirDomingos;
		private BindingList<ClienteObrigacao> _ClienteObrigacoes;

		public Obrigacao()
		{
			// Assigned through the property, so every new instance starts with an empty, non-null
			// list, and the setter raises a change notification during construction because null
			// differs from the new list.
			this.ClienteObrigacoes = new BindingList<ClienteObrigacao>();
		}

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
			// IsVersion marks the row version LINQ to SQL checks on update; the setter compares
			// array references, not contents.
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
		public string Nome
		{
			get
			{
				return this._Nome;
			}
			set
			{
				// String.Equals on two strings is an ordinal, case-sensitive comparison, so
				// changing only the letter case still counts as a change.
				if ((String.Equals(this._Nome, value) == false))
				{
					this._Nome = value;
					this.SendPropertyChanged(NomesDePropriedades.Nome);
				}
			}
		}
		
		/// <summary>
		/// Mapped as smallint rather than bit; CaptionRecorrente is notified first so bindings to
		/// the label refresh together with the flag.
		/// </summary>
		[Column(DbType="smallint")]
		public bool Recorrente
		{
			get
			{
				return this._Recorrente;
			}
			set
			{
				if ((this._Recorrente != value))
				{
					this._Recorrente = value;
					this.SendPropertyChanged(NomesDePropriedades.CaptionRecorrente);
					this.SendPropertyChanged(NomesDePropriedades.Recorrente);
				}
			}
		}
		
		[Column]
		public string Periodicidade
		{
			get
			{
				return this._Periodicidade;
			}
			set
			{
				if ((String.Equals(this._Periodicidade, value) == false))
				{
					this._Periodicidade = value;
					this.SendPropertyChanged(NomesDePropriedades.Periodicidade);
				}
			}
		}
		
		/// <summary>
		/// Chooses between the labels "Dia útil" and "Dia fixo" in CaptionDiaUtil, which is why
		/// that caption is notified from this setter.
		/// </summary>
		[Column(DbType="smallint")]
		public bool DiaUtil
		{
			get
			{
				return this._DiaUtil;
			}
			set
			{
				if ((this._DiaUtil != value))
				{
					this._DiaUtil = value;
					this.SendPropertyChanged(NomesDePropriedades.CaptionDiaUtil);
					this.SendPropertyChanged(NomesDePropriedades.DiaUtil);
				}
			}
		}
		
		[Column]
		public int Dia
		{
			get
			{
				return this._Dia;
			}
			set
			{
				if ((this._Dia != value))
				{
					// CaptionDia only shows this value while PrazoPorCliente is false, but it is
					// notified on every change regardless.
					this._Dia = value;
					this.SendPropertyChanged(NomesDePropriedades.CaptionDia);
					this.SendPropertyChanged(NomesDePropriedades.Dia);
				}
			}
		}
		
		[Column]
		public int MesInicial
		{
			get
			{
				return this._MesInicial;
			}
			set
			{
				if ((this._MesInicial != value))
				{
					this._MesInicial = value;
					this.SendPropertyChanged(NomesDePropriedades.CaptionMesInicial);
					this.SendPropertyChanged(NomesDePropriedades.MesInicial);
				}
			}
		}
		
		[Column]
		public int AnoInicial
		{
			get
			{
				return this._AnoInicial;
			}
			set
			{
				if ((this._AnoInicial != value))
				{
					this._AnoInicial = value;
					// AnoInicial has no caption of its own; it feeds CaptionMesInicial together
					// with MesInicial, so both setters notify that caption.
					this.SendPropertyChanged(NomesDePropriedades.CaptionMesInicial);
					this.SendPropertyChanged(NomesDePropriedades.AnoInicial);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool AnteciparDiasNaoUteis
		{
			get
			{
				return this._AnteciparDiasNaoUteis;
			}
			set
			{
				if ((this._AnteciparDiasNaoUteis != value))
				{
					this._AnteciparDiasNaoUteis = value;
					this.SendPropertyChanged(NomesDePropriedades.CaptionAnteciparDiasNaoUteis);
					this.SendPropertyChanged(NomesDePropriedades.AnteciparDiasNaoUteis);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool DocumentoObrigatorio
		{
			get
			{
				return this._DocumentoObrigatorio;
			}
			set
			{
				if ((this._DocumentoObrigatorio != value))
				{
					this._DocumentoObrigatorio = value;
					this.SendPropertyChanged(NomesDePropriedades.CaptionDocumentoObrigatorio);
					this.SendPropertyChanged(NomesDePropriedades.DocumentoObrigatorio);
				}
			}
		}
		
		[Column]
		public string Observacao
		{
			get
			{
				return this._Observacao;
			}
			set
			{
				if ((String.Equals(this._Observacao, value) == false))
				{
					this._Observacao = value;
					this.SendPropertyChanged(NomesDePropriedades.Observacao);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool Ativo
		{
			get
			{
				return this._Ativo;
			}
			set
			{
				if ((this._Ativo != value))
				{
					this._Ativo = value;
					this.SendPropertyChanged(NomesDePropriedades.CaptionAtivo);
					this.SendPropertyChanged(NomesDePropriedades.Ativo);
				}
			}
		}
		
		[Column]
		public string Tipo
		{
			get
			{
				return this._Tipo;
			}
			set
			{
				if ((String.Equals(this._Tipo, value) == false))
				{
					this._Tipo = value;
					this.SendPropertyChanged(NomesDePropriedades.Tipo);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool PrazoPorCliente
		{
			get
			{
				return this._PrazoPorCliente;
			}
			set
			{
				if ((this._PrazoPorCliente != value))
				{
					this._PrazoPorCliente = value;
					// PrazoPorCliente switches both CaptionDia and CaptionMesInicial between the
					// stored schedule and the fixed text "Ver cliente", so both are renotified
					// when it changes.
					this.SendPropertyChanged(NomesDePropriedades.CaptionDia);
					this.SendPropertyChanged(NomesDePropriedades.CaptionMesInicial);
					this.SendPropertyChanged(NomesDePropriedades.PrazoPorCliente);
				}
			}
		}
		
		/// <summary>
		/// Unlike the earlier flags, the reminder flags below have no caption property, so only
		/// their own name is notified.
		/// </summary>
		[Column(DbType="smallint")]
		public bool AvisarCliente
		{
			get
			{
				return this._AvisarCliente;
			}
			set
			{
				if ((this._AvisarCliente != value))
				{
					this._AvisarCliente = value;
					this.SendPropertyChanged(NomesDePropriedades.AvisarCliente);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool AvisarUsuario
		{
			get
			{
				return this._AvisarUsuario;
			}
			set
			{
				if ((this._AvisarUsuario != value))
				{
					this._AvisarUsuario = value;
					this.SendPropertyChanged(NomesDePropriedades.AvisarUsuario);
				}
			}
		}
		
		[Column]
		public int DiasPrimeiroAviso
		{
			get
			{
				return this._DiasPrimeiroAviso;
			}
			set
			{
				if ((this._DiasPrimeiroAviso != value))
				{
					this._DiasPrimeiroAviso = value;
					this.SendPropertyChanged(NomesDePropriedades.DiasPrimeiroAviso);
				}
			}
		}
		
		[Column]
		public int DiasSegundoAviso
		{
			get
			{
				return this._DiasSegundoAviso;
			}
			set
			{
				if ((this._DiasSegundoAviso != value))
				{
					this._DiasSegundoAviso = value;
					this.SendPropertyChanged(NomesDePropriedades.DiasSegundoAviso);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool AvisarClienteAposVencimento
		{
			get
			{
				return this._AvisarClienteAposVencimento;
			}
			set
			{
				if ((this._AvisarClienteAposVencimento != value))
				{
					this._AvisarClienteAposVencimento = value;
					this.SendPropertyChanged(NomesDePropriedades.AvisarClienteAposVencimento);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool AvisarUsuarioAposVencimento
		{
			get
			{
				return this._AvisarUsuarioAposVencimento;
			}
			set
			{
				if ((this._AvisarUsuarioAposVencimento != value))
				{
					this._AvisarUsuarioAposVencimento = value;
					this.SendPropertyChanged(NomesDePropriedades.AvisarUsuarioAposVencimento);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool IsIncluirSabados
		{
			get
			{
				return this._IsIncluirSabados;
			}
			set
			{
				if ((this._IsIncluirSabados != value))
				{
					this._IsIncluirSabados = value;
					this.SendPropertyChanged(NomesDePropriedades.IsIncluirSabados);
				}
			}
		}
		
		[Column(DbType="smallint")]
		public bool IsIncluirDomingos
		{
			get
			{
				return this._IsIncluirDomingos;
			}
			set
			{
				if ((this._IsIncluirDomingos != value))
				{
					this._IsIncluirDomingos = value;
					this.SendPropertyChanged(NomesDePropriedades.IsIncluirDomingos);
				}
			}
		}
		
		public BindingList<ClienteObrigacao> ClienteObrigacoes
		{
			get
			{
				return this._ClienteObrigacoes;
			}
			set
			{
				// object.Equals compares list references: adding to or removing from the current
				// BindingList raises nothing here (BindingList raises its own ListChanged events);
				// only assigning another list does. Not marked [Column], so it is outside this
				// table's mapping.
				if ((object.Equals(this._ClienteObrigacoes, value) == false))
				{
					this._ClienteObrigacoes = value;
					this.SendPropertyChanged(NomesDePropriedades.ClienteObrigacoes);
				}
			}
		}
		
		/// <summary>
		/// The caption properties below are computed on every read and return a fixed Portuguese
		/// label for each state; their names are notified from the setters of the fields they read.
		/// </summary>
		public string CaptionRecorrente
		{
			get
			{
				if ((this.Recorrente == false))
				{
					return "Simples";
				}
				else
				{
					return "Recorrente";
				}
			}
		}
		
		public string CaptionAtivo
		{
			get
			{
				if ((this.Ativo == false))
				{
					return "Inativo";
				}
				else
				{
					return "Ativo";
				}
			}
		}
		
		public string CaptionDiaUtil
		{
			get
			{
				if ((this.DiaUtil == false))
				{
					return "Dia fixo";
				}
				else
				{
					return "Dia útil";
				}
			}
		}
		
		public string CaptionAnteciparDiasNaoUteis
		{
			get
			{
				if ((this.AnteciparDiasNaoUteis == false))
				{
					return "Adiar";
				}
				else
				{
					return "Antecipar";
				}
			}
		}
		
		public string CaptionDocumentoObrigatorio
		{
			get
			{
				if ((this.DocumentoObrigatorio == false))
				{
					return "Não obrigatório";
				}
				else
				{
					return "Obrigatório";
				}
			}
		}
		
		/// <summary>
		/// With PrazoPorCliente set, the day is not shown at all and "Ver cliente" replaces it;
		/// otherwise the stored Dia is formatted.
		/// </summary>
		public string CaptionDia
		{
			get
			{
				if ((this.PrazoPorCliente == false))
				{
					// The custom format "##" writes no digits for zero, so Dia 0 shows an empty
					// string, Dia 5 shows "5" and Dia 15 shows "15".
					return $"{this.Dia:##}";
				}
				else
				{
					return "Ver cliente";
				}
			}
		}
		
		public string CaptionMesInicial
		{
			get
			{
				if ((this.PrazoPorCliente == false))
				{
					// No zero padding: MesInicial 3 and AnoInicial 25 give "3/25", and zero values
					// print as "0".
					return $"{this.MesInicial}/{this.AnoInicial}";
				}
				else
				{
					return "Ver cliente";
				}
			}
		}
	}
}
