/*
 * Identifies a contract by its number, date, company id, supplier id and currency id. It has no Id
 * field of its own.
 */
using System;

namespace DataTransfer.Proxy
{
	public class ContratoDeFinanciamentoProxy
	{
		public DateTime DataDaContratacao { get; set; }
		public int IdEmpresa { get; set; }
		public int IdFornecedor { get; set; }
		public int IdMoeda { get; set; }
		public string NumeroDoContrato { get; set; }
	}
}
