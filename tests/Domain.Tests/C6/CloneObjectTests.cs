/*
 * Checks CloneObject<T> on a single object, a List, a BindingList copied by ref into an existing
 * list, a SelectableList, and an object that holds a list.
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
	public class CloneObjectTests
	{
		public class Pessoa : ICloneable
		{
			public string Nome { get; set; }
			public int Idade { get; set; }
			public Endereco Casa { get; set; }
			/// <summary>
			/// This Clone is shallow: the copy shares the same Casa instance.
			/// </summary>
			public object Clone() => new Pessoa { Nome = Nome, Idade = Idade, Casa = Casa };
		}

		public class Endereco : ICloneable
		{
			public string Rua { get; set; }
			public object Clone() => new Endereco { Rua = Rua };
		}

		public class Agenda
		{
			public List<Endereco> Enderecos { get; set; }
		}

		[Fact]
		public void C6_51_clona_objetos_e_listas_clonando_membros_ICloneable()
		{
			var casa = new Endereco { Rua = "Rua 1" };
			var origem = new Pessoa { Nome = "Ana", Idade = 30, Casa = casa };

			var copia = CloneObject<Pessoa>.Clone(origem);
			Assert.NotSame(origem, copia);
			// Casa is a new instance even though Pessoa.Clone shares it, so CloneObject clones
			// ICloneable members itself.
			Assert.NotSame(casa, copia.Casa);
			Assert.Equal(("Ana", 30, "Rua 1"), (copia.Nome, copia.Idade, copia.Casa.Rua));

			var lista = CloneObject<Pessoa>.Clone(new List<Pessoa> { origem });
			Assert.NotSame(origem, lista.Single());
			Assert.Equal("Ana", CloneObject<Pessoa>.CloneList(new List<Pessoa> { origem }).Single().Nome);
			var destino = new BindingList<Pessoa> { new Pessoa(), new Pessoa() };
			// The destination starts with two items and ends with one, so its contents are
			// replaced rather than appended to.
			CloneObject<Pessoa>.Clone(new BindingList<Pessoa> { origem }, ref destino);
			Assert.Equal(30, destino.Single().Idade);
			var selecao = CloneObject<SelectableItem>.Clone(new SelectableList { new SelectableItem { Id = 4, Caption = "X", Selected = true } });
			Assert.Equal((4, "X", true), (selecao[0].Id, selecao[0].Caption, selecao[0].Selected));

			var agenda = new Agenda { Enderecos = new List<Endereco> { casa } };
			// Agenda is not ICloneable, yet its list is still copied into a new list.
			var copiaDaAgenda = CloneObject<Agenda>.Clone(agenda);
			Assert.NotSame(agenda.Enderecos, copiaDaAgenda.Enderecos);
			// The source list keeps the original address instance.
			Assert.Same(casa, agenda.Enderecos.Single());
			Assert.Equal("Rua 1", Assert.Single(copiaDaAgenda.Enderecos).Rua);
		}
	}
}
