/*
 * Holds one property record: address fields, registry code strings, two boolean flags and two
 * child lists. Contraparte and Exploracao each carry IdImovel back to the parent and a
 * PercentagemDeParticipacao. Nothing here checks that the percentages add up to any total or that
 * IdImovel matches Id.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ImovelRuralDTO
	{
		public string Bairro { get; set; }
		public string Caepf { get; set; }
		public string Cep { get; set; }
		public string Complemento { get; set; }
		public List<Contraparte> Contrapartes { get; set; }
		public string Endereco { get; set; }
		public List<Exploracao> Exploracoes { get; set; }
		public int Id { get; set; }
		/// <summary>
		/// Nullable, so null means no link, while IdMunicipio is a plain int that reads 0 when
		/// unset.
		/// </summary>
		public int? IdInscricaoEstadual { get; set; }
		public int IdMunicipio { get; set; }
		public bool IsHabilitadoParaLancamentos { get; set; }
		public bool IsImovelPrincipalDaInscricao { get; set; }
		public string Matricula { get; set; }
		public string Nirf { get; set; }
		public string Nome { get; set; }
		public string Numero { get; set; }
		public byte[] TimeStamp { get; set; }

		public class Contraparte
		{
			/// <summary>
			/// Cnpj and Cpf are both plain strings; nothing here requires exactly one of them to be
			/// filled.
			/// </summary>
			public string Cnpj { get; set; }
			public int CodigoDoTipo { get; set; }
			public string Cpf { get; set; }
			public int Id { get; set; }
			/// <summary>
			/// Optional here, but Exploracao holds IdEmpresa as a plain int that is always present.
			/// </summary>
			public int? IdEmpresa { get; set; }
			public int IdImovel { get; set; }
			public string Natureza { get; set; }
			public string Nome { get; set; }
			public decimal PercentagemDeParticipacao { get; set; }
		}

		public class Exploracao
		{
			public int CodigoDoTipoDeExploracao { get; set; }
			/// <summary>
			/// DataFinal may be null while DataInicial always holds a value, DateTime.MinValue if
			/// never set; the two dates are not compared here.
			/// </summary>
			public DateTime? DataFinal { get; set; }
			public DateTime DataInicial { get; set; }
			public int Id { get; set; }
			public int IdEmpresa { get; set; }
			public int IdImovel { get; set; }
			public decimal PercentagemDeParticipacao { get; set; }
		}
	}
}
