/*
 * Simple id and name pair for a moisture determination entry.
 */
namespace DataTransfer.DTO
{
	public class DeterminacaoDeUmidadeDTO
	{
		public int Id { get; set; }
		public string Nome { get; set; }
	}
}
