/*
 * Pairs a Historico text with a decimal Valor and has no behavior.
 */
namespace DataTransfer.DTO
{
	public class MovimentoDeEstoqueDTO
	{
		public string Historico { get; set; }
		public decimal Valor { get; set; }
	}
}
