/*
 * Plain date range; nothing here checks DataInicial against DataFinal.
 */
using System;

namespace DataTransfer.DTO
{
	public class BasicPeriodoDTO
	{
		public DateTime DataFinal { get; set; }
		public DateTime DataInicial { get; set; }
	}
}
