/*
 * Flat beneficiary record of identity, address and bank account. Everything except Id is a string,
 * so CEP, CNPJ/CPF, agency and account numbers keep leading zeros and any formatting as supplied.
 */
namespace DataTransfer.DTO
{
	public class BeneficiarioFinalDTO
	{
		public string Bairro { get; set; }
		public string Cep { get; set; }
		public string CnpjCpf { get; set; }
		public string CodigoAgencia { get; set; }
		public string Complemento { get; set; }
		public string Email { get; set; }
		public int Id { get; set; }
		public string Logradouro { get; set; }
		public string Nome { get; set; }
		public string NomeDoMunicipio { get; set; }
		public string Numero { get; set; }
		public string NumeroConta { get; set; }
		public string SiglaDoEstado { get; set; }
	}
}
