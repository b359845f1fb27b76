/*
 * The outer class only scopes Evento, a payroll event's id and name.
 */
namespace DataTransfer.DTO
{
	public class EventosDeFolhaDePagamentoDTO
	{
		public class Evento
		{
			public int Id { get; set; }
			public string Nome { get; set; }
		}
	}
}
