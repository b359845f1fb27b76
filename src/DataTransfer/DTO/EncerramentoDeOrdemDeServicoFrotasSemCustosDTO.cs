/*
 * Carries an authorization file's raw bytes, with its extension as a separate string.
 */
namespace DataTransfer.DTO
{
	public class EncerramentoDeOrdemDeServicoFrotasSemCustosDTO
	{
		public byte[] ConteudoDoArquivoDeAutorizacao { get; set; }
		public string ExtensaoDoArquivoDeAutorizacao { get; set; }
	}
}
