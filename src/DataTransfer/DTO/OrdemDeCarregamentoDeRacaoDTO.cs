using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class OrdemDeCarregamentoDeRacaoDTO
	{
		public DateTime? DataDeEmbarque { get; set; }
		public DateTime DataDeEmissao { get; set; }
		public DateTime? DataDeEntrega { get; set; }
		public int IdGranja { get; set; }
		public int? IdPesagem { get; set; }
		public int? IdUsuarioDeEmbarque { get; set; }
		public int IdUsuarioDeEmissao { get; set; }
		public int? IdUsuarioDeEntrega { get; set; }
		public object /*TODO List<Item>*/ Itens { get; set; }
		public string NomeDoMotorista { get; set; }
		public string PlacaDoVeiculo { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
