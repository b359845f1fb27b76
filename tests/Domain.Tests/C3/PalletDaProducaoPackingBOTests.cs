/*
 * Tests PalletDaProducaoPackingBO.Atualiza, which copies the pallet fields and rebuilds its box
 * list. Boxes follow the pallet's Id, and FichaTecnica is loaded by IdFichaTecnica through the
 * repository.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.interfaces;
using Domain.Packing;
using Moq;
using Xunit;

namespace Domain.Tests.C3
{
	public class PalletDaProducaoPackingBOTests
	{
		[Fact]
		public void C3_35_atualiza_pallet_e_caixas()
		{
			var repo = new Mock<IRepositorio>();
			var ficha = new FichaTecnicaPackingBO();
			repo.Com(r => r.FichasTecnicasPacking).Setup(f => f.ConsultaFicha(3)).Returns(ficha);
			var pallet = new PalletDaProducaoPackingBO { Repositorio = repo.Object };
			var dto = new PalletDaProducaoPackingDTO
			{
				Id = 40, NumeroDoPallet = 12, Caixas = 2, Volume = 1.2m, IdFichaTecnica = 3,
				CaixasDetalhadas = new List<PalletDaProducaoPackingDTO.Caixa> { new PalletDaProducaoPackingDTO.Caixa { Id = 1, IdEmbaladeira = 5 }, new PalletDaProducaoPackingDTO.Caixa { Id = 2, IdEmbaladeira = 6 } },
			};
			pallet.Atualiza(dto);
			// Updating twice still leaves two boxes, so the list is replaced, not appended.
			pallet.Atualiza(dto);

			Assert.Equal(12, pallet.NumeroDoPallet);
			Assert.Equal(2, pallet.CaixasDetalhadas.Count);
			Assert.Equal(6, pallet.CaixasDetalhadas[1].IdEmbaladeira);
			// Boxes take the DTO's pallet id, 40, and later follow a change of Id, to 41.
			Assert.Equal(40, pallet.CaixasDetalhadas[0].IdPalletDaProducao);
			Assert.Same(ficha, pallet.FichaTecnica);
			pallet.Id = 41;
			Assert.Equal(41, pallet.CaixasDetalhadas[1].IdPalletDaProducao);
			// After IdFichaTecnica changes the getter looks up again, and the missing ficha 4
			// throws.
			pallet.IdFichaTecnica = 4;
			Assert.Equal("Ficha técnica 4 não encontrada", Assert.Throws<Exception>(() => pallet.FichaTecnica).Message);
		}
	}
}
