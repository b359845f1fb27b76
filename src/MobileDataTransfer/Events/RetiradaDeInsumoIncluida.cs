/*
 * Event payload with a reference date, stock item id, storage location id and decimal quantity.
 */
using System;

namespace MobileDataTransfer.Events
{
	public class RetiradaDeInsumoIncluida
	{
		public DateTime DataReferencia { get; set; }
		public int IdItemDeEstoque { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
		public decimal Quantidade { get; set; }
	}
}
