/*
 * Records a justified weight difference for one IdPesagem, with separate entrada and saida
 * amounts, a text and a UsuarioDTO reference that may be null.
 */
using System;

namespace DataTransfer.DTO
{
	public class JustificativaDeDiferencaDePesagemDTO
	{
		public DateTime Data { get; set; }
		public int IdPesagem { get; set; }
		public decimal PesoJustificadoEntrada { get; set; }
		public decimal PesoJustificadoSaida { get; set; }
		public string Texto { get; set; }
		public UsuarioDTO Usuario { get; set; }
	}
}
