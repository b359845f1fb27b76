/*
 * Tests fixed-asset items. Atualiza copies the DTO and merges the component list by Id: matching
 * components stay the same objects, ones the DTO lacks are dropped, and new ones share the
 * parent's repository and follow its Id. CIAP instalments fall on the last day of each month,
 * starting with the month after acquisition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Imobilizado;
using Xunit;

namespace Domain.Tests.C0
{
	public class ItemDeImobilizadoBOTests
	{
		[Fact]
		public void C0_35_atualiza_o_bem_e_a_arvore_de_componentes()
		{
			var repo = Fakes.Repo();
			var bo = new ItemDeImobilizadoBO { Id = 30 }.Com(repo);
			var mantido = new ItemDeImobilizadoBO { Id = 31 }; var removido = new ItemDeImobilizadoBO { Id = 32 };
			bo.AdicionaComponentes(new[] { mantido, removido });
			var dto = Fakes.Preenchido<ItemDeImobilizadoDTO>();
			var dtoMantido = Fakes.Preenchido<ItemDeImobilizadoDTO>(); dtoMantido.Id = 31; dtoMantido.Descricao = "MOTOR";
			var dtoNovo = Fakes.Preenchido<ItemDeImobilizadoDTO>(); dtoNovo.Id = 0; dtoNovo.Descricao = "PNEU";
			dto.Componentes = new List<ItemDeImobilizadoDTO> { dtoMantido, dtoNovo };

			bo.Atualiza(dto);

			Fakes.Copiou(dto, bo, "Id");
			Assert.Equal(new[] { "MOTOR", "PNEU" }, bo.Componentes.Select(c => c.Descricao));
			Assert.Same(mantido, bo.Componentes[0]);
			Assert.Same(repo.Object, bo.Componentes[1].Repositorio);
			Assert.Equal(30, bo.Componentes[1].IdItemPrincipal);
			bo.Id = 40;
			// Changing the parent's Id reaches both components.
			Assert.Equal(new int?[] { 40, 40 }, bo.Componentes.Select(c => c.IdItemPrincipal));
			Assert.Equal(dtoMantido.Marca, mantido.Marca);
			bo.RemoveComponentes();
			bo.Id = 41;
			Assert.Empty(bo.Componentes);
			// After RemoveComponentes a former component keeps the Id 40 it had and no longer
			// follows the parent to 41.
			Assert.Equal(40, mantido.IdItemPrincipal);
			dto.Componentes = new List<ItemDeImobilizadoDTO> { dtoNovo, Fakes.Preenchido<ItemDeImobilizadoDTO>() };
			dto.Componentes[1].Id = 0;
			bo.Atualiza(dto);
			// Applying the same DTO twice leaves two components, not four.
			bo.Atualiza(dto);
			Assert.Equal(2, bo.Componentes.Count);
		}

		[Fact]
		public void C0_35_parcelas_do_ciap_no_ultimo_dia_de_cada_mes()
		{
			var bo = new ItemDeImobilizadoBO { DataDeAquisicao = new DateTime(2024, 1, 10), NumeroParcelasCiap = 3 };
			// Acquired 10 Jan 2024 with three instalments: 29 Feb (leap year), 31 Mar and 30 Apr.
			Assert.Equal(new[] { new DateTime(2024, 2, 29), new DateTime(2024, 3, 31), new DateTime(2024, 4, 30) }, bo.ParcelasCiap.Select(p => p.Item2));
			Assert.Equal(new DateTime(2024, 4, 30), bo.DataUltimaParcelaCiap);
			bo.DataDeAquisicao = new DateTime(2024, 4, 5);
			// Acquired 5 Apr, the first instalment falls on 31 May.
			Assert.Equal(new DateTime(2024, 5, 31), bo.DataPrimeiraParcelaCiap);
		}
	}
}
