/*
 * Event payload carrying a date and a storage location id.
 */
using System;

namespace MobileDataTransfer.Events
{
	public class AplicacaoDeInsumoAlterada
	{
		public DateTime Data { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
	}
}
