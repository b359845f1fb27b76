/*
 * Collects filter criteria for accounts payable by due date, and Descriptions turns the chosen
 * criteria into label and text pairs, with dates formatted dd/MM/yyyy.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.selectable;

namespace Domain.dto {
	public class FiltroDeContasAPagarPorVencimentoDTO : FilterDTO {

		private DateTime dataInicial;
		/// <summary>
		/// Any assignment, even of the default date, sets HasDataInicial, so Descriptions will list
		/// it; DataFinal works the same way.
		/// </summary>
		public DateTime DataInicial { get => dataInicial; set { HasDataInicial = true; dataInicial = value; } }

		private DateTime dataFinal;
		public DateTime DataFinal { get => dataFinal; set { HasDataFinal = true; dataFinal = value; } }

		public bool HasDataInicial { get; set; }
		public bool HasDataFinal { get; set; }
		public bool WithPrevisoes { get; set; }
		public bool AnyUnidadeDeNegocio { get; set; }
		public SelectableList Empresas { get; set; }
		public SelectableList UnidadesDeNegocio { get; set; }

		public override Dictionary<string, string> Descriptions() {
			var dic = new Dictionary<string, string>();
			if (HasDataInicial) {
				dic.Add("Data inicial:", DataInicial.ToString("dd/MM/yyyy"));
			}
			if (HasDataFinal) {
				dic.Add("Data final:", DataFinal.ToString("dd/MM/yyyy"));
			}
			dic.Add("Incluir previsões:", WithPrevisoes ? "SIM" : "NÃO");

			if (Empresas != null) {
				// Shows TODAS when the selected count equals the list count, e.g. 3 of 3; with 1
				// of 3 it lists the selected captions, one per line.
				dic.Add("Empresas:", Empresas.SelectedIds().Count == Empresas.Count ? "TODAS" : Empresas.SelectedCaptions("\n"));
			}
			// When set, this fixed text is used and the UnidadesDeNegocio list is ignored.
			if (AnyUnidadeDeNegocio) {
				dic.Add("Unidades de negócio:", "Qualquer unidade de negócio");
			} else {
				if (UnidadesDeNegocio != null) {
					dic.Add("Unidades de negócio:", UnidadesDeNegocio.SelectedIds().Count == UnidadesDeNegocio.Count ? "TODAS" : UnidadesDeNegocio.SelectedCaptions("\n"));
				}
			}
			return dic;
		}
	}
}
