/*
 * Lists numbered Etapas for one production date. Each Etapa may hold its own nested LogDTO with
 * the time the step was done and a user id.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class WorkflowDeProducaoDeRacoesDTO
	{
		public DateTime DataDeProducao { get; set; }
		public List<Etapa> Etapas { get; set; }

		public class Etapa
		{
			public int Id { get; set; }
			public int NumeroDaEtapa { get; set; }
			public LogDTO Log { get; set; }

			public class LogDTO
			{
				public DateTime DataEHoraRealizacao { get; set; }
				public int IdUsuario { get; set; }
			}
		}
	}
}
