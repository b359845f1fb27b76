/*
 * Checks how an ingredient weighing is filled from its DTO. The weighing type "Micro" sets the
 * micro-weighing flag, each weighed ingredient is copied, a later update replaces the list, and
 * child ingredients take the weighing's Id whenever it is set or the child is added.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Racoes;
using Xunit;

namespace Domain.Tests.C2
{
	public class PesagemDeIngredientesParaRacaoBOTests
	{
		[Fact]
		public void C2_54_pesagem_copia_ingredientes_e_reconhece_micropesagem()
		{
			var pesagem = new PesagemDeIngredientesParaRacaoBO();
			pesagem.Atualiza(new PesagemDeIngredientesParaRacaoDTO
			{
				IdBatelada = 7, IdUsuario = 9, TipoDePesagem = "Micro",
				Ingredientes = new List<PesagemDeIngredientesParaRacaoDTO.IngredientePesado> { new PesagemDeIngredientesParaRacaoDTO.IngredientePesado { Id = 1, IdIngrediente = 30, InclusaoEfetivaKgTotal = 12.5m } }
			});
			Assert.True(pesagem.IsMicroPesagem);
			var ingrediente = Assert.Single(pesagem.IngredientesPesados);
			Assert.Equal((30, 12.5m), (ingrediente.IdIngrediente, ingrediente.InclusaoEfetivaKgTotal));
			// Setting the parent Id afterwards still reaches ingredients created by the earlier
			// update.
			pesagem.Id = 4;
			Assert.Equal(4, ingrediente.IdPesagem);
			// A second update with type "Macro" and an empty list clears the flag and drops the
			// previous ingredients instead of merging them.
			pesagem.Atualiza(new PesagemDeIngredientesParaRacaoDTO { TipoDePesagem = "Macro", Ingredientes = new List<PesagemDeIngredientesParaRacaoDTO.IngredientePesado>() });
			Assert.False(pesagem.IsMicroPesagem);
			Assert.Empty(pesagem.IngredientesPesados);
			// On a weighing that already has an Id, an ingredient added directly takes that Id at
			// the moment it is added.
			var salva = new PesagemDeIngredientesParaRacaoBO { Id = 3 };
			var novo = new PesagemDeIngredientesParaRacaoBO.IngredientePesadoBO { IdIngrediente = 31 };
			salva.AdicionaIngredientePesado(novo);
			Assert.Equal(3, novo.IdPesagem);
		}
	}
}
