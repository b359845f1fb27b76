/*
 * A stock opening entry passed on as an IMovimentoDeEstoque, whose quantity, total value and
 * average cost setters keep each other consistent.
 */
using Domain.interfaces;
using System;

namespace Domain.dto {
	public class ImplantacaoDeEstoqueDTO : IMovimentoDeEstoque {
		public int IdItem { get; set; }
		public string NomeDoItem { get; set; }
		public string Unidade { get; set; }
		public int IdLocal { get; set; }
		public int Idusuario { get; set; }
		public string NomeDoLocal { get; set; }

		private DateTime dataReferencia;
		public DateTime DataReferencia {
			get { return dataReferencia; }
			// SpecifyKind only relabels the value as UTC; the clock time is not converted.
			set { dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
		}
		public DateTime DataEHora { get; set; }
		public string Natureza { get; set; }
		public string Historico { get; set; }
		public string NumeroDoDocumento { get; set; }

		private decimal quantidade;
		public decimal Quantidade {
			get { return quantidade; }
			set {
				quantidade = value;
				// With no average cost yet, a value of 100 and quantity 8 give custoMedio 12.5;
				// otherwise valor is recomputed as quantity times cost, rounded to 2 places.
				if (custoMedio == 0 && valor != 0 && quantidade > 0)
					custoMedio = Math.Round(valor / quantidade, 4);
				else
					valor = Math.Round(quantidade * custoMedio, 2);
			}
		}

		private decimal valor;
		public decimal Valor {
			get { return valor; }
			set {
				valor = value;
				// A quantity of zero or less yields a cost of zero instead of dividing by zero.
				custoMedio = quantidade > 0 ? Math.Round(valor / quantidade, 4) : 0;
			}
		}

		private decimal custoMedio;
		public decimal CustoMedio {
			get { return custoMedio; }
			set {
				custoMedio = value;
				valor = Math.Round(quantidade * custoMedio, 2);
			}
		}

		public int IdMovimento { get; set; }
	}
}
