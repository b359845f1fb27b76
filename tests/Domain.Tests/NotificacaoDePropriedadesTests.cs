/*
 * Checks that setting a property on several domain objects raises PropertyChanged with that
 * property's name. It records every raised name in a list before the assignment and compares the
 * list afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Domain.entity;
using Domain.Estoques;
using Domain.Graos;
using Domain.Pecuaria;
using Domain.Racoes;
using Xunit;

namespace Domain.Tests
{
	public class NotificacaoDePropriedadesTests
	{
		/// <summary>
		/// The handler is attached before the list is returned, so the list fills in place as later
		/// setters fire.
		/// </summary>
		private static List<string> Alteradas(INotifyPropertyChanged objeto)
		{
			var nomes = new List<string>();
			objeto.PropertyChanged += (s, e) => nomes.Add(e.PropertyName);
			return nomes;
		}

		[Fact]
		public void Setters_de_BOs_e_entidades_notificam_o_nome_da_propriedade()
		{
			var animal = new AnimalBO();
			var pesagem = new PesagemBO();
			var custo = new CustoDeArmazenagemBO();
			var conta = new ContaAReceber();
			var doAnimal = Alteradas(animal);
			var daPesagem = Alteradas(pesagem);
			var doCusto = Alteradas(custo);
			var daConta = Alteradas(conta);

			animal.Codigo = "BR-1";
			pesagem.NumeroDoTicket = 7;
			custo.Ano = 2024;
			conta.NumeroDocumento = "NF 10";

			Assert.Contains("Codigo", doAnimal);
			Assert.Contains("NumeroDoTicket", daPesagem);
			// Setting Ano also raises Quinzena first. Equal checks the names and their order, so
			// an extra or reordered notification fails.
			Assert.Equal(new[] { "Quinzena", "Ano" }, doCusto);
			Assert.Equal(new[] { "NumeroDocumento" }, daConta);
		}

		[Fact]
		public void Classe_marcada_com_AddINotifyPropertyChangedInterface_notifica()
		{
			var tolerancias = new ToleranciasPesagemIngredientesParaRacoesBO();
			// Casting through object lets this compile without the class declaring the interface
			// in source; it succeeds at runtime only if the type implements it.
			var nomes = Alteradas((INotifyPropertyChanged)(object)tolerancias);

			tolerancias.Classes = new List<ToleranciasPesagemIngredientesParaRacoesBO.ClasseBO>();

			// Sorted before comparing, so the order of the three names from this one assignment is
			// not asserted.
			Assert.Equal(new[] { "Classes", "Medicamentos", "MicroIngredientes" }, nomes.OrderBy(n => n));
		}
	}
}
