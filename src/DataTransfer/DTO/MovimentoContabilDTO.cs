
namespace DataTransfer.DTO
{
	public class MovimentoContabilDTO
	{
		public int CodigoReduzidoDaConta { get; set; }
		public int IdConta { get; set; }
		public object /*TODO */ NomeDaConta { get; set; }
		public object /*TODO */ ValorCredito { get; set; }
		public object /*TODO */ ValorDebito { get; set; }
	}
}
