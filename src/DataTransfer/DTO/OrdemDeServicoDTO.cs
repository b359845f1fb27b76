using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class OrdemDeServicoDTO
	{
		public int CapacidadeDoTanque { get; set; }
		public DateTime? DataCancelamento { get; set; }
		public DateTime DataDeEmissao { get; set; }
		public DateTime DataExecucaoFinal { get; set; }
		public DateTime DataExecucaoInicial { get; set; }
		public DateTime? DataLiquidacao { get; set; }
		public int Id { get; set; }
		public int IdAnoAgricola { get; set; }
		public int? IdCoordenadorDeCampo { get; set; }
		public int IdCultura { get; set; }
		public int? IdFaseDaCultura { get; set; }
		public int IdFazenda { get; set; }
		public int IdOperacaoAgricola { get; set; }
		public int? IdOrdemDeCompra { get; set; }
		public int? IdRequisicaoDeMaterial { get; set; }
		public int? IdResponsavelTecnico { get; set; }
		public object /*TODO List<OrdemDeServicoBO.InsumoBO>*/ Insumos { get; set; }
		public object /*TODO List<OrdemDeServicoBO.LavouraAlvoBO>*/ Lavouras { get; set; }
		public object /*TODO List<OrdemDeServicoBO.MaquinaBO>*/ Maquinas { get; set; }
		public string MarchaDoTrator { get; set; }
		public string MotivoCancelamento { get; set; }
		public string Numero { get; set; }
		public decimal NumeroDeTanques { get; set; }
		public string Observacao { get; set; }
		public object /*TODO List<OrdemDeServicoBO.OperadorBO>*/ Operadores { get; set; }
		public int? PressaoNoPulverizador { get; set; }
		public int? QuantidadeDeAgua { get; set; }
		public int? RotacaoDoMotor { get; set; }
		public string Safra { get; set; }
		public string Situacao { get; set; }
		public byte[] TimeStamp { get; set; }
		public string TipoDeBico { get; set; }
		public string UnidadeDePressao { get; set; }
		public decimal? ValorPorHa { get; set; }
		public decimal Vazao { get; set; }
	}
}
