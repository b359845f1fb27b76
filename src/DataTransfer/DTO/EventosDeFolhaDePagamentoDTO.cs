namespace DataTransfer.DTO
{
	public class EventosDeFolhaDePagamentoDTO
	{
		public class Evento
		{
		}
	}
}
