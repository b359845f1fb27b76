/*
 * Holds a material requisition: crop year, storage location, optional approver and cost center,
 * requester, OS number, origin and status as strings, and a TimeStamp, plus item lines and linked
 * service orders.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class RequisicaoDeMaterialDTO
	{
		public DateTime DataDeEmissao { get; set; }
		public int IdAnoAgricola { get; set; }
		public int? IdAprovador { get; set; }
		public int? IdCentroDeCusto { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
		public string NomeRequisitante { get; set; }
		public string NumeroOS { get; set; }
		public string Observacao { get; set; }
		public string Origem { get; set; }
		public string Situacao { get; set; }
		public byte[] TimeStamp { get; set; }
		public List<Item> Itens { get; set; }
		public List<Ordem> Ordens { get; set; }

		/// <summary>
		/// Each item points back through IdRequisicaoDeMaterial and holds stock item, unit and
		/// quantity, with an optional fixed-asset item and debit account.
		/// </summary>
		public class Item
		{
			public int Id { get; set; }
			public int IdRequisicaoDeMaterial { get; set; }
			public int IdItemDeEstoque { get; set; }
			public int? IdItemDeImobilizado { get; set; }
			public int IdUnidadeDeMedida { get; set; }
			public int? IdContaDebito { get; set; }
			/// <summary>
			/// Lote is a LoteDeEstoqueDTO object, not an id, so lot data travels with the line.
			/// </summary>
			public LoteDeEstoqueDTO Lote { get; set; }
			public string Destino { get; set; }
			public string Especialidade { get; set; }
			/// <summary>
			/// LeituraHorimetro is a non-nullable decimal, so a line whose reading is never set
			/// carries zero.
			/// </summary>
			public decimal LeituraHorimetro { get; set; }
			public decimal Quantidade { get; set; }
		}

		/// <summary>
		/// Each Ordem links the requisition to one service order by id; several entries give
		/// several orders per requisition.
		/// </summary>
		public class Ordem
		{
			public int Id { get; set; }
			public int IdRequisicaoDeMaterial { get; set; }
			public int IdOrdemDeServico { get; set; }
		}
	}
}
