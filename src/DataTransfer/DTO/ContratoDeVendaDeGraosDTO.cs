/*
 * Describes a grain sales contract for one stock item. It holds the parties and company by id,
 * price, negotiated volume, and status and type as strings. Three child lists cover linked
 * purchases, delivery windows and installments. Entrega and Parcela each carry an IsSummary flag,
 * so a list can hold rows marked as summaries alongside ordinary ones, and any total over a list
 * has to take that flag into account.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ContratoDeVendaDeGraosDTO
	{
		public List<CompraVinculada> ComprasVinculadas { get; set; }
		public string Criterio { get; set; }
		public decimal Custos { get; set; }
		public DateTime DataDoContrato { get; set; }
		public bool DispensaFatura { get; set; }
		public List<Entrega> Entregas { get; set; }
		public int Id { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdCliente { get; set; }
		public int? IdCorretor { get; set; }
		public int IdEmpresa { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int IdUnidadeDeNegocio { get; set; }
		public string LocalDeEntrega { get; set; }
		public string Numero { get; set; }
		public string NumeroDoContratoDoCliente { get; set; }
		public string Observacoes { get; set; }
		/// <summary>
		/// Parcela pairs an int quantity with a decimal estimated value per date; nothing here ties
		/// the parcel quantities to VolumeNegociado.
		/// </summary>
		public List<Parcela> Parcelas { get; set; }
		public decimal PrecoDeVenda { get; set; }
		public string ResponsabilidadeDoFrete { get; set; }
		public string Situacao { get; set; }
		public byte[] TimeStamp { get; set; }
		public string Tipo { get; set; }
		/// <summary>
		/// VolumeNegociado and the Quantidade fields of Entrega and Parcela are ints, while
		/// CompraVinculada.Quantidade is decimal.
		/// </summary>
		public int VolumeNegociado { get; set; }

		public class CompraVinculada
		{
			public int Id { get; set; }
			public int IdContrato { get; set; }
			public int IdItemDeOrdem { get; set; }
			public decimal Quantidade { get; set; }
		}

		public class Entrega
		{
			/// <summary>
			/// Each Entrega spans DataInicial to DataFinal, and nothing here checks that the start
			/// comes before the end.
			/// </summary>
			public DateTime DataFinal { get; set; }
			public DateTime DataInicial { get; set; }
			public int Id { get; set; }
			public bool IsSummary { get; set; }
			public int Quantidade { get; set; }
		}

		public class Parcela
		{
			public DateTime Data { get; set; }
			public int Id { get; set; }
			public bool IsSummary { get; set; }
			public int Quantidade { get; set; }
			public decimal ValorEstimado { get; set; }
		}
	}
}
