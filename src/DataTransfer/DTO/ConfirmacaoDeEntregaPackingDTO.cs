/*
 * Records who received a packing pallet for a production order, when it was received, and whether
 * a problem was flagged, with free-text notes.
 */
using System;

namespace DataTransfer.DTO
{
	public class ConfirmacaoDeEntregaPackingDTO
	{
		public DateTime DataEHora { get; set; }
		public int Id { get; set; }
		public int IdOrdemDeProducao { get; set; }
		public int IdPalletDaProducao { get; set; }
		public bool IsProblema { get; set; }
		public string NomeDoRecebedor { get; set; }
		public string Observacoes { get; set; }
	}
}
