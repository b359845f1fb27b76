/*
 * Checks the label-to-text map that Descriptions builds from a payables-by-due-date filter. A key
 * appears only for a criterion that is set, and selection lists are summarised either as a fixed
 * word when everything is selected or as the selected captions. The filter is then changed and
 * described again, to show how keys and texts follow its current fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.dto;
using Domain.selectable;
using Domain.service;
using Xunit;

namespace Domain.Tests.C6
{
	public class FiltroDeContasAPagarPorVencimentoDTOTests
	{
		/// <summary>
		/// Builds a SelectableList from id, caption and selected-flag tuples, so each test can
		/// state its selections inline.
		/// </summary>
		static SelectableList Lista(params (int id, string nome, bool sel)[] itens)
		{
			var lista = new SelectableList();
			foreach (var i in itens) lista.Add(new SelectableItem { Id = i.id, Caption = i.nome, Selected = i.sel });
			return lista;
		}

		[Fact]
		public void C6_30_descricoes_do_filtro_de_contas_a_pagar()
		{
			Fakes.EmPtBr(() =>
			{
				var filtro = new FiltroDeContasAPagarPorVencimentoDTO { DataInicial = new DateTime(2024, 5, 1), WithPrevisoes = true,
					Empresas = Lista((1, "Matriz", true), (2, "Filial", true)), UnidadesDeNegocio = Lista((3, "Grãos", true), (4, "Pecuária", false), (5, "Café", true)) };

				var d = filtro.Descriptions();

				// Keys come out in this order, and no key appears for the unset DataFinal.
				Assert.Equal(new[] { "Data inicial:", "Incluir previsões:", "Empresas:", "Unidades de negócio:" }, d.Keys);
				// With both companies selected the text is TODAS. Only the selected business units
				// are listed, joined by a newline, so the unselected one is left out.
				Assert.Equal(new[] { "01/05/2024", "SIM", "TODAS", "Grãos\nCafé" }, d.Values);
				// Once AnyUnidadeDeNegocio is set, the business unit entry shows a fixed phrase
				// instead of the selected captions.
				filtro.AnyUnidadeDeNegocio = true;
				filtro.DataFinal = new DateTime(2024, 5, 31);
				filtro.WithPrevisoes = false;
				d = filtro.Descriptions();
				Assert.Equal(new[] { "31/05/2024", "NÃO", "Qualquer unidade de negócio" }, new[] { d["Data final:"], d["Incluir previsões:"], d["Unidades de negócio:"] });
			});
		}
	}
}
