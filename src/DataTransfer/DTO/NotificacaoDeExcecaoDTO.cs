
namespace DataTransfer.DTO
{
	public class NotificacaoDeExcecaoDTO
	{
		public object /*TODO */ Assunto { get; set; }
		public object /*TODO */ Destinatarios { get; set; }
		public object /*TODO */ Texto { get; set; }
	}
}
