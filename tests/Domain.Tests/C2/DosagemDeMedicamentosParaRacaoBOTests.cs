/*
 * Checks that the medication dosage's Atualiza copies the batch, farm, prescription, feed, user
 * and batch feed quantity from the DTO. It also checks that dosed medicines are built linked to
 * the dosage, follow its id, and can all be removed.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Racoes;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class DosagemDeMedicamentosParaRacaoBOTests
	{
		[Fact]
		public void C2_48_dosagem_copia_batelada_e_medicamentos_ligados_a_dosagem()
		{
			var dosagem = new DosagemDeMedicamentosParaRacaoBO { Id = 2 };
			dosagem.Atualiza(new DosagemDeMedicamentosParaRacaoDTO
			{
				Batelada = new DosagemDeMedicamentosParaRacaoDTO.BateladaDTO { Id = 7, QuantidadeDeRacao = 3000 }, Granja = new DosagemDeMedicamentosParaRacaoDTO.GranjaDTO { Id = 4 },
				Prescricao = new DosagemDeMedicamentosParaRacaoDTO.PrescricaoDTO { Id = 5 }, Racao = new DosagemDeMedicamentosParaRacaoDTO.RacaoDTO { Id = 6 },
				Log = new DosagemDeMedicamentosParaRacaoDTO.LogDTO { IdUsuario = 9, DataEHora = D(2024, 1, 1) },
				MedicamentosDosados = new List<DosagemDeMedicamentosParaRacaoDTO.MedicamentoDosadoDTO>
				{
					new DosagemDeMedicamentosParaRacaoDTO.MedicamentoDosadoDTO { Id = 1, Medicamento = new ItemDeEstoqueDTO { Id = 30 }, InclusaoKgPorTon = 0.5m, InclusaoKgTotal = 1.5m, InclusaoEfetivaKgTotal = 1.48m }
				}
			});
			Assert.Equal((7, 4, 5, 6, 9, 3000m), (dosagem.IdBatelada, dosagem.IdGranja, dosagem.IdPrescricao, dosagem.IdRacao, dosagem.IdUsuario.Value, dosagem.QuantidadeDeRacaoDaBatelada));
			var medicamento = Assert.Single(dosagem.MedicamentosDosados);
			// The medicine id comes from the nested Medicamento DTO, and IdDosagem from the
			// dosage's id 2.
			Assert.Equal((30, 1.5m, 1.48m, 2), (medicamento.IdMedicamento, medicamento.InclusaoKgTotal, medicamento.InclusaoEfetivaKgTotal, medicamento.IdDosagem));
			dosagem.Id = 3;
			// Changing the dosage id afterwards updates the dosed medicine that is already
			// attached.
			Assert.Equal(3, medicamento.IdDosagem);
			dosagem.RemoveMedicamentosDosados();
			Assert.Empty(dosagem.MedicamentosDosados);
		}
	}
}
