/*
 * Tests PesagemBO: Atualiza copying a ticket DTO, gross weight and tare derived from the entry and
 * exit weights, and the status flags and description built from ticket number, emission time and
 * plate.
 */
using System;
using DataTransfer.DTO;
using Domain.Estoques;
using Xunit;

namespace Domain.Tests.C5
{
	public class PesagemBOTests
	{
		[Fact]
		public void C5_02_Atualiza_copia_o_ticket()
		{
			var pesagem = new PesagemBO();
			pesagem.Atualiza(new PesagemDTO { IdBalanca = 1, NumeroDoTicket = 42, TipoDeMovimentacao = "Recepção", NomeDoMotorista = "José",
				PrimeiraPlaca = "ABC1234", PesoNaEntrada = 30000, PesoNaSaida = 12000, PesoLiquido = 18000, IdItemDeEstoque = 7, IdLavoura = 8 });

			Assert.Equal(42, pesagem.NumeroDoTicket);
			Assert.Equal("José", pesagem.NomeDoMotorista);
			Assert.Equal(18000, pesagem.PesoLiquido);
			Assert.Equal(7, pesagem.IdItemDeEstoque);
			Assert.Equal(8, pesagem.IdLavoura);
			Assert.True(pesagem.IsRecepcao);
		}

		/// <summary>
		/// Each row expects the heavier reading as gross weight and the lighter as tare: in
		/// Recepção the entry reading is heavier, in Expedição the exit one.
		/// </summary>
		[Theory]
		[InlineData("Recepção", 30000, 12000, 30000, 12000)]
		[InlineData("Expedição", 12000, 30000, 30000, 12000)]
		[InlineData("Recepção/Expedição", 30000, 12000, 30000, 12000)]
		[InlineData("Pesagem avulsa", 12000, 30000, 30000, 12000)]
		public void C5_03_PesoBruto_e_Tara_pelo_tipo_de_movimentacao(string tipo, int entrada, int saida, int bruto, int tara)
		{
			var pesagem = new PesagemBO { TipoDeMovimentacao = tipo, PesoNaEntrada = entrada, PesoNaSaida = saida };

			Assert.Equal(bruto, pesagem.PesoBruto);
			Assert.Equal(tara, pesagem.Tara);
		}

		[Fact]
		public void C5_03_situacao_e_descricao_do_ticket()
		{
			var pesagem = new PesagemBO { NumeroDoTicket = 7, PrimeiraPlaca = "ABC1234", TipoDeMovimentacao = "Pesagem avulsa" };
			Assert.False(pesagem.IsEncerrada || pesagem.IsCancelada);
			Assert.True(pesagem.IsPesagemAvulsa);
			// The ticket number is padded to three digits; the empty middle part is the emission
			// time, not yet set.
			Assert.Equal("007 -  - ABC1234", pesagem.Descricao);

			pesagem.DataEHoraDaEmissaoDoTicket = new DateTime(2024, 3, 5, 14, 30, 0);
			pesagem.DataEHoraDoCancelamento = new DateTime(2024, 3, 6);

			// Setting the emission time closes the ticket and the cancellation time cancels it.
			Assert.True(pesagem.IsEncerrada && pesagem.IsCancelada);
			Fakes.PtBr(() => Assert.Equal("007 - 05/03/2024 14:30 - ABC1234", pesagem.Descricao));
		}
	}
}
