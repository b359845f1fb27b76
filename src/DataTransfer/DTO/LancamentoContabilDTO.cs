/*
 * Holds one entry: header values plus a BindingList of Partida lines, each carrying nullable
 * ValorDebito and ValorCredito. Debitos and Creditos are views computed over Partidas.
 * Partida.Clona makes a shallow copy of a single line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DataTransfer.DTO
{
	public class LancamentoContabilDTO
	{
		public DateTime? DataReferencia { get; set; }
		public string FaseDaCultura { get; set; }
		public string Historico { get; set; }
		public int Id { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdEmpresa { get; set; }
		public int IdOrigem { get; set; }
		public bool IsPrevisao { get; set; }
		public bool IsTransferenciaDeSaldo { get; set; }
		public string NumeroDocumento { get; set; }
		public string Origem { get; set; }
		/// <summary>
		/// Starts as an empty BindingList, so Debitos and Creditos only fail if a caller assigns
		/// null. BindingList raises ListChanged when lines are added or removed.
		/// </summary>
		public BindingList<Partida> Partidas { get; set; } = new BindingList<Partida>();
		public decimal QuantidadeTotal { get; set; }
		public byte[] TimeStamp { get; set; }
		/// <summary>
		/// Nullable and stored as given; it is not summed here from the Partidas.
		/// </summary>
		public decimal? Valor { get; set; }

		/// <summary>
		/// Each read filters Partidas into a new list, so editing the result never changes
		/// Partidas. A line with both values set appears in both views; a line with both null
		/// appears in neither. Example: lines (D=100), (C=100) and (D=0) give two Debitos and one
		/// Credito, because 0 is not null.
		/// </summary>
		public List<Partida> Debitos => Partidas.Where(p => p.ValorDebito != null).ToList();
		/// <summary>
		/// Works the same way as Debitos but filters on ValorCredito.
		/// </summary>
		public List<Partida> Creditos => Partidas.Where(p => p.ValorCredito != null).ToList();

		public class Partida
		{
			public int? CodigoReduzidoDaContaContabil { get; set; }
			public string Historico { get; set; }
			public int Id { get; set; }
			public int? IdCentroDeCustos { get; set; }
			public int? IdClienteFornecedor { get; set; }
			public int IdContaContabil { get; set; }
			public int? IdImovelRural { get; set; }
			public int IdLancamento { get; set; }
			public int? IdUnidadeDeNegocios { get; set; }
			public int? IdVinculo { get; set; }
			public bool IsPrevisao { get; set; }
			public string NomeDaContaContabil { get; set; }
			public decimal Quantidade { get; set; }
			public byte[] TimeStamp { get; set; }
			public string TipoDeVinculo { get; set; }
			public decimal? ValorCredito { get; set; }
			public decimal? ValorDebito { get; set; }

			/// <summary>
			/// MemberwiseClone copies every field shallowly: Id and IdLancamento carry over
			/// unchanged, and TimeStamp still points to the same byte array as the original.
			/// </summary>
			public Partida Clona()
			{
				return (Partida)MemberwiseClone();
			}
		}
	}
}
