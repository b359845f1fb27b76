/*
 * Describes a date range with two flags and tests whether a date falls inside it.
 */
using System;

namespace DataTransfer.DTO
{
	public class PeriodoDTO
	{
		public bool ConsiderarDataFinal { get; set; }
		public bool ConsiderarDataInicial { get; set; }
		public DateTime DataFinal { get; set; }
		public DateTime DataInicial { get; set; }

		/// <summary>
		/// Leaves both dates at DateTime.MinValue and both flags false.
		/// </summary>
		public PeriodoDTO()
		{
		}

		public PeriodoDTO(DateTime dataInicial, DateTime dataFinal)
		{
			DataInicial = dataInicial;
			DataFinal = dataFinal;
		}

		/// <summary>
		/// Compares date parts only and includes both ends, so a time of 23:59 on the final day
		/// counts as inside. The Considerar flags are not read here, and a start later than the end
		/// puts every date outside.
		/// </summary>
		public bool Contains(DateTime data)
		{
			return data.Date >= DataInicial.Date && data.Date <= DataFinal.Date;
		}
	}
}
