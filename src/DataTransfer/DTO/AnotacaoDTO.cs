/*
 * Annotation data: IdVinculo holds a VinculoDeAnotacaoVO id and IdObjeto the document number, and
 * only the alteration date may be null.
 */
using System;

namespace DataTransfer.DTO
{
	public class AnotacaoDTO
	{
		public DateTime? DataDeAlteracao { get; set; }
		public DateTime DataDeCriacao { get; set; }
		public int? IdMotivo { get; set; }
		public int IdObjeto { get; set; }
		public int IdUsuario { get; set; }
		public int IdVinculo { get; set; }
		public string Texto { get; set; }
	}
}
