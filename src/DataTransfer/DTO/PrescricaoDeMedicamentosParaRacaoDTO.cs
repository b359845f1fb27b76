/*
 * Holds a medicated-feed prescription: emission date, days of validity, farm, feed item and
 * quantity, veterinarian and the prescribed medicines. Each medicine line gives a dose per kg of
 * body weight and an inclusion per ton.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class PrescricaoDeMedicamentosParaRacaoDTO
	{
		public DateTime DataDeEmissao { get; set; }
		public int DiasDeValidade { get; set; }
		public GranjaDTO Granja { get; set; }
		public int Id { get; set; }
		public List<MedicamentoPrescritoDTO> MedicamentosPrescritos { get; set; }
		public decimal QuantidadeDeRacao { get; set; }
		public ItemDeEstoqueDTO Racao { get; set; }
		public ClienteFornecedorDTO Veterinario { get; set; }

		/// <summary>
		/// This nested GranjaDTO wraps only an Id and is distinct from any outer type of the same
		/// name.
		/// </summary>
		public class GranjaDTO
		{
			public int Id { get; set; }
		}

		public class MedicamentoPrescritoDTO
		{
			public ItemDeEstoqueDTO Medicamento { get; set; }
			public decimal DoseMgPorKgPV { get; set; }
			public int Id { get; set; }
			public int IdPrescricao { get; set; }
			public decimal InclusaoKgPorTon { get; set; }
			/// <summary>
			/// Sequencia orders medicines within a prescription, and IdPrescricao points back to
			/// it.
			/// </summary>
			public int Sequencia { get; set; }
		}
	}
}
