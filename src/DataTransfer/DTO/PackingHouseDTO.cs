/*
 * Holds a packing house's name, acronym, active flag, company and business unit ids, optional
 * state registration and optional storage place.
 */
namespace DataTransfer.DTO
{
	public class PackingHouseDTO
	{
		public bool Ativa { get; set; }
		public int IdEmpresa { get; set; }
		public int? IdInscricaoEstadual { get; set; }
		public int? IdLocalDeArmazenagem { get; set; }
		public int IdUnidadeDeNegocio { get; set; }
		public string InscricaoEstadual { get; set; }
		public string Nome { get; set; }
		public string Sigla { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
