/*
 * Records a data export run over a date range for a business unit and user, with a type, a summary
 * and lines of exported text.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ExportacaoDeDadosDTO
	{
		public DateTime DataEHora { get; set; }
		public DateTime DataFinal { get; set; }
		public DateTime DataInicial { get; set; }
		public int Id { get; set; }
		public int IdUnidadeDeNegocio { get; set; }
		public int IdUsuario { get; set; }
		public List<Item> Itens { get; set; }
		public string NomeDoUsuario { get; set; }
		public string Sumario { get; set; }
		public string Tipo { get; set; }

		public class Item
		{
			public string Dados { get; set; }
			public int Id { get; set; }
			public int IdExportacao { get; set; }
			/// <summary>
			/// Sequencia orders the lines within the export that IdExportacao points to.
			/// </summary>
			public int Sequencia { get; set; }
		}
	}
}
