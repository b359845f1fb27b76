/*
 * Holds one value of a reference rate on a given date. Atualiza copies a DTO's fields through
 * setters that call ln only on change.
 */
using System;

using Infra.TypeExtension;

using DataTransfer.DTO;

namespace Domain.Financeiro
{
    public class ValorDeTaxaReferencialBO : BasicBO
    {
	    private int idTaxa;
	    public int IdTaxa
	    {
		    get { return idTaxa; }
		    set
		    {
			    if (idTaxa == value) { return; }
			    idTaxa = value;
			    ln(jr.IdTaxa);
		    }
	    }
	    
		private DateTime dataDeReferencia;
		public DateTime DataDeReferencia
		{
			get { return dataDeReferencia; }
			set
			{
				if (DateTime.Equals(dataDeReferencia, value)) { return; }
				dataDeReferencia = value;
				ln(jr.DataDeReferencia);
			}
		}

		private decimal valor;
		public decimal Valor
		{
			get { return valor; }
			set
			{
				// decimal.Equals compares numeric value, so changing 1.0m to 1.00m is not treated
				// as a change.
				if (decimal.Equals(valor, value)) { return; }
				valor = value;
				ln(jr.Valor);
			}
		}

		// Métodos

		public void Atualiza(ValoresDeTaxaReferencialDTO.ValorDTO valorDTO)
		{
			// Because every field goes through its setter, a DTO with identical values calls ln
			// for none of them.
			DataDeReferencia = valorDTO.DataDeReferencia;
			IdTaxa = valorDTO.IdTaxa;
			Valor = valorDTO.Valor;
		}
	}
}
