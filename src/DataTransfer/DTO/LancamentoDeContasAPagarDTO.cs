/*
 * Carries one payable document: header keys, an optional DocumentoEmMoedaEstrangeira reference and
 * a list of Parcela installments. Each Parcela has its own due date, principal and provisioned
 * interest. The header stores no total amount.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class LancamentoDeContasAPagarDTO
	{
		public DateTime? DataEmissao { get; set; }
		public DocumentoEmMoedaEstrangeiraDTO DocumentoEmMoedaEstrangeira { get; set; }
		public string FormaDeCobranca { get; set; }
		public int IdAnoAgricola { get; set; }
		public int IdEmpresa { get; set; }
		public int IdFornecedor { get; set; }
		public int IdMoeda { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public string NumeroDoPedido { get; set; }
		public string NumeroDocumento { get; set; }
		public string Observacoes { get; set; }
		public string Origem { get; set; }
		/// <summary>
		/// Null until assigned; an installment's Numero is a string and is not checked for
		/// uniqueness here.
		/// </summary>
		public List<Parcela> Parcelas { get; set; }
		public string Tag1 { get; set; }
		public string Tag2 { get; set; }

		public class Parcela
		{
			public string CodigoDeBarras { get; set; }
			public DateTime DataVencimento { get; set; }
			public string Numero { get; set; }
			/// <summary>
			/// Held apart from ValorPrincipal; nothing here adds the two together.
			/// </summary>
			public decimal ValorDosJurosProvisionados { get; set; }
			public decimal ValorPrincipal { get; set; }
		}
	}
}
