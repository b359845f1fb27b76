/*
 * Carrier for a fuel-filling record with no behavior. Plain int references read 0 when unset,
 * whereas IdFazenda, IdOperacao, IdOperador and IdOrigem are nullable and may be absent;
 * ItemDeImobilizado stays null until assigned.
 */
using System;

namespace DataTransfer.DTO
{
	public class AbastecimentoDeCombustivelDTO
	{
		public DateTime DataReferencia { get; set; }
		public int HorimetroOdometro { get; set; }
		public int IdAnoAgricola { get; set; }
		public int? IdFazenda { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
		public int? IdOperacao { get; set; }
		public int? IdOperador { get; set; }
		public int? IdOrigem { get; set; }
		public ItemDeImobilizadoDTO ItemDeImobilizado { get; set; }
		public string Origem { get; set; }
		public decimal Quantidade { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
