/*
 * Pairs a Grau number with an optional digit count; a null Digitos means no count was given.
 */
namespace DataTransfer.DTO
{
	public class GrauDeContaContabilDTO
	{
		public int? Digitos { get; set; }
		public int Grau { get; set; }
	}
}
