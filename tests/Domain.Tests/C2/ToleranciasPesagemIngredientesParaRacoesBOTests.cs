/*
 * Checks that weighing tolerances per ingredient class go from the DTO into named class properties
 * and back. It also checks that the returned DTO carries the most recent change log of the system
 * parameter that stores them.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Racoes;
using Xunit;
using static Domain.Tests.C2.Fakes;
using Pedidos = DataTransfer.DTO.PedidosDeRacaoACarregarDTO;

namespace Domain.Tests.C2
{
	public class ToleranciasPesagemIngredientesParaRacoesBOTests
	{
		[Fact]
		public void C2_55_tolerancias_vao_e_voltam_do_dto_com_o_ultimo_log()
		{
			var repo = Repo();
			var tolerancias = new ToleranciasPesagemIngredientesParaRacoesBO { Repositorio = repo.Object };
			// "Micro Ingredientes", with its space, must land on the MicroIngredientes property.
			tolerancias.Atualiza(new ToleranciasPesagemIngredientesParaRacoesDTO { Classes = new List<ToleranciasPesagemIngredientesParaRacoesDTO.ClasseDTO>
			{
				new ToleranciasPesagemIngredientesParaRacoesDTO.ClasseDTO { Nome = "Medicamentos", Tolerancia = 0.5m }, new ToleranciasPesagemIngredientesParaRacoesDTO.ClasseDTO { Nome = "Micro Ingredientes", Tolerancia = 2 }
			} });
			Assert.Equal((0.5m, 2m), (tolerancias.Medicamentos.Tolerancia, tolerancias.MicroIngredientes.Tolerancia));
			// With no parameter or transaction lookups set up on the mock, the generated DTO has
			// no log.
			Assert.Null(tolerancias.GeraDTO().Log);

			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ConsultaParametro("TOLERANCIAS_PESAGEM_INGREDIENTES_PARA_RACOES")).Returns(new ParametroDeSistemaBO { Id = 8 });
			// Of the two transactions, the later one (February, "rui") is also the last in the
			// list, and it is the one expected in the log.
			repo.M(r => r.TransacoesRealizadas).Setup(t => t.ListaTransacoes("PARÂMETROS DE SISTEMA", 8)).Returns(new List<TransacaoRealizadaBO>
			{
				new TransacaoRealizadaBO { DataEHora = D(2024, 1, 1), NomeDoUsuario = "ana" }, new TransacaoRealizadaBO { DataEHora = D(2024, 2, 1), NomeDoUsuario = "rui" }
			});
			// A fresh object sharing the same Classes shows that the DTO is built from Classes,
			// with tolerances kept in their original order.
			var dto = new ToleranciasPesagemIngredientesParaRacoesBO { Repositorio = repo.Object, Classes = tolerancias.Classes }.GeraDTO();
			Assert.Equal((D(2024, 2, 1), "rui"), (dto.Log.DataEHora, dto.Log.NomeDoUsuario));
			Assert.Equal(new[] { ("Medicamentos", 0.5m), ("Micro Ingredientes", 2m) }, dto.Classes.Select(c => (c.Nome, c.Tolerancia)));
		}
	}
}
