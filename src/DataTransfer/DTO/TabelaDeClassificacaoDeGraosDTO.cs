/*
 * Describes a table as a tree. The table holds Variaveis, and each Variavel holds its own
 * Parametros and Deducoes, which point back through IdTabela and IdVariavel. Parametro and Deducao
 * are nested in the table class, not in Variavel. None of the lists has an initializer, so each is
 * null until it is assigned.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class TabelaDeClassificacaoDeGraosDTO
	{
		public int Id { get; set; }
		public string Nome { get; set; }
		public int IdCultura { get; set; }
		public bool Ativa { get; set; }
		public byte[] TimeStamp { get; set; }
		public List<Variavel> Variaveis { get; set; }

		public class Variavel
		{
			public int Id { get; set; }
			public int IdTabela { get; set; }
			public string Nome { get; set; }
			public int Sequencia { get; set; }
			public string MetodoDeArredondamento { get; set; }
			public bool DeduzirTolerancia { get; set; }
			public decimal Tolerancia { get; set; }
			public bool ToleranciaConjunta { get; set; }
			public byte[] TimeStamp { get; set; }
			public List<Parametro> Parametros { get; set; }
			public List<Deducao> Deducoes { get; set; }
		}

		public class Parametro
		{
			public int Id { get; set; }
			public int IdVariavel { get; set; }
			public decimal Tolerancia { get; set; }
			public decimal Desconto { get; set; }
		}

		public class Deducao
		{
			public int Id { get; set; }
			public int IdVariavel { get; set; }
			/// <summary>
			/// Id of a second variable. Its name travels in NomeVariavelDeducao next to
			/// NomeVariavel, so both ends can be shown without a lookup.
			/// </summary>
			public int IdVariavelDeducao { get; set; }
			public string NomeVariavel { get; set; }
			public string NomeVariavelDeducao { get; set; }
		}
	}
}
