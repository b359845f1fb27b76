/*
 * Holds only an id and a name, with no behavior.
 */
namespace DataTransfer.DTO
{
	public class ModeloDeDocumentoDTO
	{
		public int Id { get; set; }
		public string Nome { get; set; }
	}
}
