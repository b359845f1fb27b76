using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class PlanoDiarioDeProducaoDeRacoesDTO
	{
		public DateTime DataDeProducao { get; set; }
		public int IdWorkflow { get; set; }
		public object /*TODO List<ItemBO>*/ Itens { get; set; }
	}
}
