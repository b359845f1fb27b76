/*
 * Describes one storage location: its company, an optional business unit, flags for what it stores
 * and a list of authorized user ids.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class LocalDeArmazenagemDTO
	{
		/// <summary>
		/// The four Armazena flags are independent, so a location may have several of them set or
		/// none.
		/// </summary>
		public bool ArmazenaCombustivel { get; set; }
		public bool ArmazenaGraos { get; set; }
		public bool ArmazenaInsumos { get; set; }
		public bool ArmazenaRacoes { get; set; }
		public bool CalculaCustosDeArmazenagem { get; set; }
		public int? CodigoNuntec { get; set; }
		public int Id { get; set; }
		public int IdEmpresa { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		/// <summary>
		/// Null until assigned; a List&lt;int&gt; does not stop the same id from appearing twice.
		/// </summary>
		public List<int> IdsUsuariosAutorizados { get; set; }
		public string InscricaoEstadual { get; set; }
		public string Nome { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
