/*
 * Checks that Atualiza copies a weighing-difference justification DTO onto the business object.
 * The user id is taken from the nested UsuarioDTO rather than from a flat field.
 */
using System;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Pecuaria;
using Domain.Vendas;
using Xunit;

namespace Domain.Tests.C6
{
	public class JustificativaDeDiferencaDePesagemBOTests
	{
		[Fact]
		public void C6_16_Justificativa_Atualiza_copia_pesagem_usuario_e_pesos()
		{
			var bo = new JustificativaDeDiferencaDePesagemBO();
			bo.Atualiza(new JustificativaDeDiferencaDePesagemDTO { Data = new DateTime(2024, 3, 1), IdPesagem = 9, Usuario = new UsuarioDTO { Id = 4 },
				PesoJustificadoEntrada = 120.5m, PesoJustificadoSaida = 80m, Texto = "Umidade" });
			// Packing the values into object arrays lets one assertion cover every copied field,
			// including the two decimal weights.
			Assert.Equal(new object[] { new DateTime(2024, 3, 1), 9, 4, 120.5m, 80m, "Umidade" },
				new object[] { bo.Data, bo.IdPesagem, bo.IdUsuario, bo.PesoJustificadoEntrada, bo.PesoJustificadoSaida, bo.Texto });
		}
	}
}
