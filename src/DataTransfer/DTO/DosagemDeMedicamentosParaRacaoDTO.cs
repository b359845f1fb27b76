/*
 * Records a medication dosing for a feed batch: the batch and its feed quantity, the farm,
 * prescription and feed by id, a log of who dosed and when, and the list of dosed medications.
 * Each dosed medication keeps a dose in mg per kg PV plus inclusion figures: kg per ton, and total
 * kg planned and effective. Each one points back to its dosing through IdDosagem.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class DosagemDeMedicamentosParaRacaoDTO
	{
		public BateladaDTO Batelada { get; set; }
		public GranjaDTO Granja { get; set; }
		public LogDTO Log { get; set; }
		public List<MedicamentoDosadoDTO> MedicamentosDosados { get; set; }
		public PrescricaoDTO Prescricao { get; set; }
		public RacaoDTO Racao { get; set; }
		public byte[] TimeStamp { get; set; }

		public class BateladaDTO
		{
			public int Id { get; set; }
			public decimal QuantidadeDeRacao { get; set; }
		}

		public class GranjaDTO
		{
			public int Id { get; set; }
		}

		public class LogDTO
		{
			public DateTime? DataEHora { get; set; }
			/// <summary>
			/// Both log fields are nullable, so a dosing can exist before it is logged.
			/// </summary>
			public int? IdUsuario { get; set; }
		}

		public class MedicamentoDosadoDTO
		{
			public decimal DoseMgPorKgPV { get; set; }
			public int Id { get; set; }
			public int IdDosagem { get; set; }
			public decimal InclusaoEfetivaKgTotal { get; set; }
			public decimal InclusaoKgPorTon { get; set; }
			public decimal InclusaoKgTotal { get; set; }
			public ItemDeEstoqueDTO Medicamento { get; set; }
		}

		public class PrescricaoDTO
		{
			public int Id { get; set; }
		}

		public class RacaoDTO
		{
			public int Id { get; set; }
		}
	}
}
