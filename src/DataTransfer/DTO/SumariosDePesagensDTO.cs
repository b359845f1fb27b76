/*
 * Wraps a list of Pesagem records. The list has no initializer, so it stays null until it is
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class SumariosDePesagensDTO
	{
		public List<Pesagem> Pesagens { get; set; }

		public class Pesagem
		{
			/// <summary>
			/// The entry and exit times and weights are all nullable, so a record can have only one
			/// side filled.
			/// </summary>
			public DateTime? DataEHoraDaEntrada { get; set; }
			public DateTime? DataEHoraDaSaida { get; set; }
			public int Id { get; set; }
			public int NumeroDoTicket { get; set; }
			public int? PesoNaEntrada { get; set; }
			public int? PesoNaSaida { get; set; }
			public string PrimeiraPlaca { get; set; }
		}
	}
}
