/*
 * Holds an operator's name, function, farm, optional employee link, optional CodigoNuntec and an
 * active flag.
 */
namespace DataTransfer.DTO
{
	public class OperadorDTO
	{
		public int? CodigoNuntec { get; set; }
		public string Funcao { get; set; }
		public int Id { get; set; }
		public int IdFazenda { get; set; }
		public int? IdFuncionario { get; set; }
		public bool IsAtivo { get; set; }
		public string Nome { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
