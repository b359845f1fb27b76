/*
 * Records an input application sheet for a farm and year on an application date, drawing from one
 * storage place, with a list of applications per crop field. Each Aplicacao points back through
 * IdFicha. It carries area, dose, total quantity and value, its stock account and optional cost
 * account, cost center and business unit, and its own timestamp bytes.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class FichaDeAplicacaoDeInsumosDTO
	{
		public List<Aplicacao> Aplicacoes { get; set; }
		public DateTime? DataAtualizacao { get; set; }
		public DateTime DataDaAplicacao { get; set; }
		public int Id { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdFazenda { get; set; }
		public int IdLocalDeArmazenagem { get; set; }
		public string NomeDoAutor { get; set; }
		public byte[] TimeStamp { get; set; }

		public class Aplicacao
		{
			public decimal Area { get; set; }
			public decimal Dose { get; set; }
			public int Id { get; set; }
			public int? IdCentroDeCusto { get; set; }
			public int? IdContaContabilCusto { get; set; }
			public int IdContaContabilEstoque { get; set; }
			public int IdEmpresa { get; set; }
			public int IdFicha { get; set; }
			public int IdItemDeEstoque { get; set; }
			public int IdLavoura { get; set; }
			public int? IdUnidadeDeNegocio { get; set; }
			/// <summary>
			/// Area, Dose and QuantidadeTotal are stored separately, and nothing here computes the
			/// total from area times dose.
			/// </summary>
			public decimal QuantidadeTotal { get; set; }
			public byte[] TimeStamp { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
