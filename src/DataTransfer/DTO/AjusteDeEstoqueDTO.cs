/*
 * Stock-adjustment carrier without logic; Item, Local and Lote are nested DTOs left null until
 * assigned, and the numeric fields default to 0.
 */
using System;

namespace DataTransfer.DTO
{
	public class AjusteDeEstoqueDTO
	{
		public decimal CustoMedio { get; set; }
		public DateTime DataReferencia { get; set; }
		public string Historico { get; set; }
		public ItemDeEstoqueDTO Item { get; set; }
		public LocalDeArmazenagemDTO Local { get; set; }
		public LoteDeEstoqueDTO Lote { get; set; }
		public string Natureza { get; set; }
		public string NumeroDoDocumento { get; set; }
		public decimal Quantidade { get; set; }
		public byte[] TimeStamp { get; set; }
		public decimal Valor { get; set; }
	}
}
