/*
 * Carries the user name plus the client machine's name and IP address as strings.
 */
namespace DataTransfer.DTO
{
	public class CredenciaisDeUsuario
	{
		public string EnderecoIpDoComputadorCliente { get; set; }
		public string NomeDoComputadorCliente { get; set; }
		public string NomeDoUsuario { get; set; }
	}
}
