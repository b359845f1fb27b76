/*
 * Maps one service-invoice export record to a database table through LINQ to SQL attributes: the
 * [Column] properties are persisted, while NomeDaEmpresa, MesEAno and NotasFiscais live only on
 * the object. Every setter compares the incoming value with the stored one and, only when they
 * differ, stores it and calls SendPropertyChanged from BasicEntity. MesEAno is computed from the
 * month and year fields, so those two setters announce it too.
 */
namespace Domain.entity
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Collections.Generic;

	[Table]
	public class ExportacaoDeNotasFiscaisDeServicos : BasicEntity
	{
		private DateTime _DataDeRealizacao;
		private int _Id;
		private System.Byte[] _TimeStamp;
		private int _IdEmpresa;
		private int _AnoDeReferencia;
		private int _MesDeReferencia;
		private string _SistemaDeContabilidade;
		private int _NumeroDeNotas;
		private decimal _ValorTotal;
		private string _NomeDaEmpresa;
		private List<string> _NotasFiscais;
		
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
		
		/// <summary>
		/// IsVersion marks the row version column LINQ to SQL uses for optimistic concurrency
		/// checks; object.Equals compares array references, so a new array with identical bytes
		/// still counts as a change.
		/// </summary>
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
		public int IdEmpresa
		{
			get
			{
				return this._IdEmpresa;
			}
			set
			{
				if ((this._IdEmpresa != value))
				{
					this._IdEmpresa = value;
					this.SendPropertyChanged(NomesDePropriedades.IdEmpresa);
				}
			}
		}
		
		[Column]
		public DateTime DataDeRealizacao
		{
			get
			{
				return this._DataDeRealizacao;
			}
			set
			{
				if ((this._DataDeRealizacao != value))
				{
					// SpecifyKind relabels the value as UTC without shifting it, so a local 10:00
					// is stored as 10:00 UTC; the inequality above compares ticks only, so
					// assigning the same instant with a different Kind raises nothing and keeps
					// the old Kind.
					this._DataDeRealizacao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
					this.SendPropertyChanged(NomesDePropriedades.DataDeRealizacao);
				}
			}
		}
		
		[Column]
		public int AnoDeReferencia
		{
			get
			{
				return this._AnoDeReferencia;
			}
			set
			{
				if ((this._AnoDeReferencia != value))
				{
					this._AnoDeReferencia = value;
					// MesEAno is derived from this field and has no setter of its own, so its
					// change is announced here, before the field's own name.
					this.SendPropertyChanged(NomesDePropriedades.MesEAno);
					this.SendPropertyChanged(NomesDePropriedades.AnoDeReferencia);
				}
			}
		}
		
		[Column]
		public int MesDeReferencia
		{
			get
			{
				return this._MesDeReferencia;
			}
			set
			{
				if ((this._MesDeReferencia != value))
				{
					this._MesDeReferencia = value;
					this.SendPropertyChanged(NomesDePropriedades.MesEAno);
					this.SendPropertyChanged(NomesDePropriedades.MesDeReferencia);
				}
			}
		}
		
		[Column]
		public string SistemaDeContabilidade
		{
			get
			{
				return this._SistemaDeContabilidade;
			}
			set
			{
				if ((string.Equals(this._SistemaDeContabilidade, value, StringComparison.Ordinal) == false))
				{
					this._SistemaDeContabilidade = value;
					this.SendPropertyChanged(NomesDePropriedades.SistemaDeContabilidade);
				}
			}
		}
		
		[Column]
		public int NumeroDeNotas
		{
			get
			{
				return this._NumeroDeNotas;
			}
			set
			{
				if ((this._NumeroDeNotas != value))
				{
					this._NumeroDeNotas = value;
					this.SendPropertyChanged(NomesDePropriedades.NumeroDeNotas);
				}
			}
		}
		
		[Column]
		public decimal ValorTotal
		{
			get
			{
				return this._ValorTotal;
			}
			set
			{
				if ((this._ValorTotal != value))
				{
					this._ValorTotal = value;
					this.SendPropertyChanged(NomesDePropriedades.ValorTotal);
				}
			}
		}
		
		public string NomeDaEmpresa
		{
			get
			{
				return this._NomeDaEmpresa;
			}
			set
			{
				if ((String.Equals(this._NomeDaEmpresa, value) == false))
				{
					this._NomeDaEmpresa = value;
					this.SendPropertyChanged(NomesDePropriedades.NomeDaEmpresa);
				}
			}
		}
		
		public string MesEAno
		{
			get
			{
				// Zero-pads the month to two digits and the year to four, so month 7 and year 25
				// give "07/0025"; wider values are not truncated.
				return $"{this.MesDeReferencia:00}/{this.AnoDeReferencia:0000}";
			}
		}
		
		public List<string> NotasFiscais
		{
			get
			{
				return this._NotasFiscais;
			}
			set
			{
				// Reference comparison only: adding or removing items in the current list raises
				// nothing; only assigning a different list instance does.
				if ((object.Equals(this._NotasFiscais, value) == false))
				{
					this._NotasFiscais = value;
					this.SendPropertyChanged(NomesDePropriedades.NotasFiscais);
				}
			}
		}
	}
}
