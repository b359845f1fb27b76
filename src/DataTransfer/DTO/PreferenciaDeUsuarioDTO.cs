
namespace DataTransfer.DTO
{
	public class PreferenciaDeUsuarioDTO
	{
		public object /*TODO */ IdUsuario { get; set; }
		public object /*TODO */ NomeDaVariavel { get; set; }
		public object /*TODO */ ValorDaVariavel { get; set; }
	}
}
