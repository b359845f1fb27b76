/*
 * Declares four entity classes that derive from BasicEntity and are mapped to database tables
 * through LINQ to SQL attributes. Every property setter compares the incoming value with its
 * backing field and, only when they differ, stores it and passes one or more jr members to the
 * inherited ajr method, so repeating an assignment makes no call. Computed properties such as
 * CodigoENome have no setter, so the setters of their inputs also call ajr for them. Properties
 * without a Column attribute live only in memory and are never loaded from or saved to a table.
 */
namespace Domain.entity
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using DataTransfer.DTO;

	/// <summary>
	/// With no Name given, LINQ to SQL uses the class name as the table name.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class ParametroDeClassificacaoDeGraos : BasicEntity
	{
		private int id;

		private byte[] timeStamp;

		private int idVariavel;

		private decimal tolerancia;

		private decimal desconto;

		/// <summary>
		/// IsDbGenerated means the database assigns the key on insert and LINQ to SQL writes it
		/// back here, so a new instance holds 0 until it is saved.
		/// </summary>
		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id
		{
			get
			{
				return id;
			}
			set
			{
				if (id != value)
				{
					id = value;
					ajr(jr.Id);
				}
			}
		}

		/// <summary>
		/// As the version column, this value is checked on update and delete for optimistic
		/// concurrency, and the database refreshes it after each write.
		/// </summary>
		[Column(IsVersion=true)]
		public override byte[] TimeStamp
		{
			get
			{
				return timeStamp;
			}
			set
			{
				// object.Equals on arrays compares references, so a new array with identical bytes
				// still counts as a change and calls ajr.
				if (!object.Equals(timeStamp, value))
				{
					timeStamp = value;
					ajr(jr.TimeStamp);
				}
			}
		}

		[Column]
		public int IdVariavel
		{
			get
			{
				return idVariavel;
			}
			set
			{
				if (idVariavel != value)
				{
					idVariavel = value;
					ajr(jr.IdVariavel);
				}
			}
		}

		[Column]
		public decimal Tolerancia
		{
			get
			{
				return tolerancia;
			}
			set
			{
				// decimal equality ignores scale: changing 1.0m to 1.00m is seen as no change, so
				// the field keeps 1.0m and ajr is not called.
				if (!decimal.Equals(tolerancia, value))
				{
					tolerancia = value;
					ajr(jr.Tolerancia);
				}
			}
		}

		/// <summary>
		/// Decimal(14,6) allows 14 digits with 6 after the point, so the largest storable value is
		/// 99999999.999999.
		/// </summary>
		[Column(DbType="Decimal(14,6)")]
		public decimal Desconto
		{
			get
			{
				return desconto;
			}
			set
			{
				if (!decimal.Equals(desconto, value))
				{
					desconto = value;
					ajr(jr.Desconto);
				}
			}
		}

		/// <summary>
		/// Keeps IdVariavel in step with a sender that raises PropertyChanged; events for any other
		/// property name are ignored.
		/// </summary>
		public void BOChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "IdVariavel")
			{
				return;
			}
			try
			{
				// Reflection reads the property of the same name from the sender and casts it to
				// int.
				IdVariavel = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
			}
			catch
			{
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class UsuarioEmGranja : BasicEntity
	{
		private int id;

		private byte[] timeStamp;

		private int idGranja;

		private int idUsuario;

		private string nomeDaGranja;

		private string nomeDoUsuario;

		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id
		{
			get
			{
				return id;
			}
			set
			{
				if (id != value)
				{
					id = value;
					ajr(jr.Id);
				}
			}
		}

		[Column(IsVersion=true)]
		public override byte[] TimeStamp
		{
			get
			{
				return timeStamp;
			}
			set
			{
				if (!object.Equals(timeStamp, value))
				{
					timeStamp = value;
					ajr(jr.TimeStamp);
				}
			}
		}

		[Column]
		public int IdGranja
		{
			get
			{
				return idGranja;
			}
			set
			{
				if (idGranja != value)
				{
					idGranja = value;
					ajr(jr.IdGranja);
				}
			}
		}

		[Column]
		public int IdUsuario
		{
			get
			{
				return idUsuario;
			}
			set
			{
				if (idUsuario != value)
				{
					idUsuario = value;
					ajr(jr.IdUsuario);
				}
			}
		}

		/// <summary>
		/// No Column attribute, so this name and NomeDoUsuario must be filled in by the caller;
		/// queries on this table leave them null.
		/// </summary>
		public string NomeDaGranja
		{
			get
			{
				return nomeDaGranja;
			}
			set
			{
				// Ordinal comparison is case-sensitive, so "a" to "A" is a change, while null to
				// null is not.
				if (!string.Equals(nomeDaGranja, value, StringComparison.Ordinal))
				{
					nomeDaGranja = value;
					ajr(jr.NomeDaGranja);
				}
			}
		}

		public string NomeDoUsuario
		{
			get
			{
				return nomeDoUsuario;
			}
			set
			{
				if (!string.Equals(nomeDoUsuario, value, StringComparison.Ordinal))
				{
					nomeDoUsuario = value;
					ajr(jr.NomeDoUsuario);
				}
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="Banco")]
	public class Banco : BasicEntity
	{
		private int id;

		private byte[] timeStamp;

		private string codigo;

		private string nome;

		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id
		{
			get
			{
				return id;
			}
			set
			{
				if (id != value)
				{
					id = value;
					ajr(jr.Id);
				}
			}
		}

		[Column(IsVersion=true)]
		public override byte[] TimeStamp
		{
			get
			{
				return timeStamp;
			}
			set
			{
				if (!object.Equals(timeStamp, value))
				{
					timeStamp = value;
					ajr(jr.TimeStamp);
				}
			}
		}

		[Column]
		public string Codigo
		{
			get
			{
				return codigo;
			}
			set
			{
				if (!string.Equals(codigo, value, StringComparison.Ordinal))
				{
					codigo = value;
					// CodigoENome is built from Codigo, so it is passed to ajr before Codigo
					// itself; Nome does the same below.
					ajr(jr.CodigoENome);
					ajr(jr.Codigo);
				}
			}
		}

		[Column]
		public string Nome
		{
			get
			{
				return nome;
			}
			set
			{
				if (!string.Equals(nome, value, StringComparison.Ordinal))
				{
					nome = value;
					ajr(jr.CodigoENome);
					ajr(jr.Nome);
				}
			}
		}

		/// <summary>
		/// With Codigo "001" and Nome "Centro", this gives "001 - Centro"; a null part concatenates
		/// as empty, giving " - Centro".
		/// </summary>
		public string CodigoENome => Codigo + " - " + Nome;
	}

	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class CentroDeCusto : BasicEntity
	{
		/// <summary>
		/// idUnidade and the unidade DTO are kept together: changing the id drops the cached DTO.
		/// </summary>
		private int? idUnidade;

		private UnidadeDeNegocioDTO unidade;

		private int id;

		private byte[] timeStamp;

		private string nome;

		private bool ativo;

		private string tipo;

		private int? idUnidadeDeMedida;

		private decimal? capacidade;

		private int? idItemDeEstoque;

		private decimal? quantidadeProduzida;

		private string periodo;

		private string origem;

		private int? idOrigem;

		private int? idEmpresa;

		private string nomeDaUnidadeDeMedida;

		private string safra;

		private string nomeDoItemDeEstoque;

		private int? idUnidadeDeMedidaDoProduto;

		private string abreviaturaDaUnidadeDeMedidaDoProduto;

		private string nomeDaEmpresa;

		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id
		{
			get
			{
				return id;
			}
			set
			{
				if (id != value)
				{
					id = value;
					// CodigoENome embeds Id, so a change of key is also passed to ajr for it.
					ajr(jr.CodigoENome);
					ajr(jr.Id);
				}
			}
		}

		[Column(IsVersion=true)]
		public override byte[] TimeStamp
		{
			get
			{
				return timeStamp;
			}
			set
			{
				if (!object.Equals(timeStamp, value))
				{
					timeStamp = value;
					ajr(jr.TimeStamp);
				}
			}
		}

		[Column]
		public int? IdUnidade
		{
			get
			{
				return idUnidade;
			}
			set
			{
				if (idUnidade == value)
				{
					return;
				}
				// Clearing unidade here makes the Unidade getter return a fresh empty DTO until a
				// matching one is assigned.
				if (idUnidade != value)
				{
					idUnidade = value;
					ajr(jr.IdUnidade);
					unidade = null;
				}
			}
		}

		[Column]
		public string Nome
		{
			get
			{
				return nome;
			}
			set
			{
				if (!string.Equals(nome, value, StringComparison.Ordinal))
				{
					nome = value;
					// Caption and CodigoENome both derive from Nome, so all three are passed to
					// ajr.
					ajr(jr.Caption);
					ajr(jr.CodigoENome);
					ajr(jr.Nome);
				}
			}
		}

		/// <summary>
		/// The flag is stored in an int column, and LINQ to SQL converts between bool and the
		/// integer value.
		/// </summary>
		[Column(DbType="int")]
		public bool Ativo
		{
			get
			{
				return ativo;
			}
			set
			{
				if (ativo != value)
				{
					ativo = value;
					ajr(jr.Ativo);
				}
			}
		}

		[Column]
		public string Tipo
		{
			get
			{
				return tipo;
			}
			set
			{
				if (!string.Equals(tipo, value, StringComparison.Ordinal))
				{
					tipo = value;
					ajr(jr.Tipo);
				}
			}
		}

		[Column]
		public int? IdUnidadeDeMedida
		{
			get
			{
				return idUnidadeDeMedida;
			}
			set
			{
				if (idUnidadeDeMedida != value)
				{
					idUnidadeDeMedida = value;
					ajr(jr.IdUnidadeDeMedida);
				}
			}
		}

		[Column]
		public decimal? Capacidade
		{
			get
			{
				return capacidade;
			}
			set
			{
				// Both sides are nullable: two nulls compare equal, null against any number does
				// not, and two numbers compare by value.
				if (!decimal.Equals(capacidade, value))
				{
					capacidade = value;
					ajr(jr.Capacidade);
				}
			}
		}

		[Column]
		public int? IdItemDeEstoque
		{
			get
			{
				return idItemDeEstoque;
			}
			set
			{
				if (idItemDeEstoque != value)
				{
					idItemDeEstoque = value;
					ajr(jr.IdItemDeEstoque);
				}
			}
		}

		[Column]
		public decimal? QuantidadeProduzida
		{
			get
			{
				return quantidadeProduzida;
			}
			set
			{
				if (!decimal.Equals(quantidadeProduzida, value))
				{
					quantidadeProduzida = value;
					ajr(jr.QuantidadeProduzida);
				}
			}
		}

		[Column]
		public string Periodo
		{
			get
			{
				return periodo;
			}
			set
			{
				if (!string.Equals(periodo, value, StringComparison.Ordinal))
				{
					periodo = value;
					ajr(jr.Periodo);
				}
			}
		}

		[Column]
		public string Origem
		{
			get
			{
				return origem;
			}
			set
			{
				if (!string.Equals(origem, value, StringComparison.Ordinal))
				{
					origem = value;
					ajr(jr.Origem);
				}
			}
		}

		[Column]
		public int? IdOrigem
		{
			get
			{
				return idOrigem;
			}
			set
			{
				if (idOrigem != value)
				{
					idOrigem = value;
					ajr(jr.IdOrigem);
				}
			}
		}

		[Column]
		public int? IdEmpresa
		{
			get
			{
				return idEmpresa;
			}
			set
			{
				if (idEmpresa != value)
				{
					idEmpresa = value;
					ajr(jr.IdEmpresa);
				}
			}
		}

		/// <summary>
		/// The display caption is simply the name, so it changes whenever Nome does.
		/// </summary>
		public override string Caption => Nome;

		public UnidadeDeNegocioDTO Unidade
		{
			get
			{
				// Falling back to a new empty DTO lets NomeDaUnidade run without a null check, but
				// every call on an empty field allocates a separate instance.
				return unidade ?? new UnidadeDeNegocioDTO();
			}
			set
			{
				if (!object.Equals(unidade, value))
				{
					unidade = value;
					ajr(jr.NomeDaUnidade);
					ajr(jr.Unidade);
				}
			}
		}

		public string NomeDaUnidade => Unidade.Nome;

		public string NomeDaUnidadeDeMedida
		{
			get
			{
				return nomeDaUnidadeDeMedida;
			}
			set
			{
				if (!string.Equals(nomeDaUnidadeDeMedida, value, StringComparison.Ordinal))
				{
					nomeDaUnidadeDeMedida = value;
					ajr(jr.NomeDaUnidadeDeMedida);
				}
			}
		}

		public string Safra
		{
			get
			{
				return safra;
			}
			set
			{
				if (!string.Equals(safra, value, StringComparison.Ordinal))
				{
					safra = value;
					ajr(jr.Safra);
				}
			}
		}

		/// <summary>
		/// With Id 7 and Nome "Silo", this yields "7 - Silo"; an unsaved instance shows "0 - Silo".
		/// </summary>
		public string CodigoENome => $"{Id} - {Nome}";

		public string NomeDoItemDeEstoque
		{
			get
			{
				return nomeDoItemDeEstoque;
			}
			set
			{
				if (!string.Equals(nomeDoItemDeEstoque, value, StringComparison.Ordinal))
				{
					nomeDoItemDeEstoque = value;
					ajr(jr.NomeDoItemDeEstoque);
				}
			}
		}

		public int? IdUnidadeDeMedidaDoProduto
		{
			get
			{
				return idUnidadeDeMedidaDoProduto;
			}
			set
			{
				if (idUnidadeDeMedidaDoProduto != value)
				{
					idUnidadeDeMedidaDoProduto = value;
					ajr(jr.IdUnidadeDeMedidaDoProduto);
				}
			}
		}

		public string AbreviaturaDaUnidadeDeMedidaDoProduto
		{
			get
			{
				return abreviaturaDaUnidadeDeMedidaDoProduto;
			}
			set
			{
				if (!string.Equals(abreviaturaDaUnidadeDeMedidaDoProduto, value, StringComparison.Ordinal))
				{
					abreviaturaDaUnidadeDeMedidaDoProduto = value;
					ajr(jr.AbreviaturaDaUnidadeDeMedidaDoProduto);
				}
			}
		}

		public string NomeDaEmpresa
		{
			get
			{
				return nomeDaEmpresa;
			}
			set
			{
				if (!string.Equals(nomeDaEmpresa, value, StringComparison.Ordinal))
				{
					nomeDaEmpresa = value;
					ajr(jr.NomeDaEmpresa);
				}
			}
		}

		/// <summary>
		/// Builds a new instance and fills it through Copia, so the copy has the same Id and
		/// TimeStamp as the source.
		/// </summary>
		public CentroDeCusto Clona()
		{
			CentroDeCusto centroDeCusto = new CentroDeCusto();
			Copia(this, centroDeCusto);
			return centroDeCusto;
		}

		/// <summary>
		/// Assigns through the destination's setters, so every value that differs calls ajr on the
		/// destination.
		/// </summary>
		public static void Copia(CentroDeCusto origem, CentroDeCusto destino)
		{
			destino.AbreviaturaDaUnidadeDeMedidaDoProduto = origem.AbreviaturaDaUnidadeDeMedidaDoProduto;
			destino.Ativo = origem.Ativo;
			destino.Capacidade = origem.Capacidade;
			destino.Caption = origem.Caption;
			destino.Id = origem.Id;
			destino.IdItemDeEstoque = origem.IdItemDeEstoque;
			// Reads the idUnidade field directly, and it must run before Unidade is set, because
			// setting a different IdUnidade clears the cached DTO.
			destino.IdUnidade = origem.idUnidade;
			destino.IdUnidadeDeMedida = origem.IdUnidadeDeMedida;
			destino.IdUnidadeDeMedidaDoProduto = origem.IdUnidadeDeMedidaDoProduto;
			destino.Nome = origem.Nome;
			destino.NomeDaEmpresa = origem.NomeDaEmpresa;
			destino.NomeDaUnidadeDeMedida = origem.NomeDaUnidadeDeMedida;
			destino.NomeDoItemDeEstoque = origem.NomeDoItemDeEstoque;
			destino.Origem = origem.Origem;
			destino.IdOrigem = origem.IdOrigem;
			destino.IdEmpresa = origem.IdEmpresa;
			destino.Periodo = origem.Periodo;
			destino.QuantidadeProduzida = origem.QuantidadeProduzida;
			destino.Safra = origem.Safra;
			// The destination receives the same array reference as the source, not a copy of its
			// bytes.
			destino.TimeStamp = origem.TimeStamp;
			destino.Tipo = origem.Tipo;
			// Uses the unidade field rather than the Unidade getter, so a null source stays null
			// instead of becoming an empty DTO.
			destino.Unidade = origem.unidade;
		}
	}
}
