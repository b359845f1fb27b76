/*
 * Carries a subject, a recipients string and a body text.
 */
namespace DataTransfer.DTO
{
	public class NotificacaoDeExcecaoDTO
	{
		public string Assunto { get; set; }
		public string Destinatarios { get; set; }
		public string Texto { get; set; }
	}
}
