using System;

namespace DataTransfer.DTO
{
	public class PesagemDeIngredientesParaRacaoDTO
	{
		public DateTime DataEHora { get; set; }
		public int IdBatelada { get; set; }
		public int IdUsuario { get; set; }
		public object /*TODO */ Ingredientes { get; set; }
		public byte[] TimeStamp { get; set; }
		public string TipoDePesagem { get; set; }
	}
}
