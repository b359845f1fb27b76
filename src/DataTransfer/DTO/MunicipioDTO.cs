/*
 * Identifies a municipality by id, IBGE code, name and a state label.
 */
namespace DataTransfer.DTO
{
	public class MunicipioDTO
	{
		public int Id { get; set; }
		public string NomeESiglaDoEstado { get; set; }
		public string CodigoIbge { get; set; }
		public string Nome { get; set; }
	}
}
