/*
 * The outer class holds no state and only scopes the nested Baixa type. Baixa carries one
 * payable's settlement: its ids, supplier name, document number, and separate decimal amounts for
 * interest provision, fine, exchange variation, other additions, discounts and interest.
 */
namespace DataTransfer.DTO
{
	public class CompensacaoDeContasAPagarDTO
	{
		public class Baixa
		{
			public int IdAnoAgricola { get; set; }
			public int IdContaAPagar { get; set; }
			public string NomeDoFornecedor { get; set; }
			public string NumeroDocumento { get; set; }
			public decimal ValorBaixaProvisaoJuros { get; set; }
			public decimal ValorDaMulta { get; set; }
			public decimal ValorDaVariacaoCambial { get; set; }
			public decimal ValorDeOutrosAcrescimos { get; set; }
			public decimal ValorDosDescontos { get; set; }
			public decimal ValorDosJuros { get; set; }
		}
	}
}
