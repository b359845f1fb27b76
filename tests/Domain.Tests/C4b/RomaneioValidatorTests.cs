/*
 * Tests RomaneioValidator.VerificaDuplicidades, which compares a romaneio's origin and destination
 * document numbers with existing romaneios and throws a single exception listing each duplicate on
 * its own line. Existentes() returns three records. The first matches by state registration on the
 * origin side. The second matches by client on the destination side, and the third by destination
 * storage location.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Graos;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class RomaneioValidatorTests
	{
		static List<RomaneioBO> Existentes()
		{
			var repo = new Mock<IRepositorio>();
			// Only the first record has a repository. The year and item it resolves appear in the
			// origin-duplicate message as "2023/2024 - VERÃO - SOJA".
			repo.Em(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(1)).Returns(new AnoAgricolaBO { AnoFormatado = "2023/2024" });
			repo.Em(r => r.ItensDeEstoque).Setup(i => i.Consulta(2)).Returns(new ItemDeEstoqueBO { Nome = "SOJA" });
			return new List<RomaneioBO>
			{
				new RomaneioBO { Repositorio = repo.Object, IdAnoAgricola = 1, IdItemDeEstoque = 2, Safra = "VERÃO", InscricaoEstadual = "IE1", NumeroRomaneioOrigem = 10, NumeroNotaFiscalOrigem = "55" },
				new RomaneioBO { IdAnoAgricola = 1, IdCliente = 3, NumeroRomaneioDestino = 20, NumeroNotaFiscalDestino = "66" },
				new RomaneioBO { IdAnoAgricola = 1, IdLocalDestino = 4, NumeroRomaneioDestino = 30, NumeroNotaFiscalDestino = "77" },
			};
		}

		[Fact]
		public void C4_61_verifica_duplicidades_de_documentos_do_romaneio()
		{
			var documentos = new DocumentosDeRomaneioDTO { InscricaoEstadual = "IE1", NumeroRomaneioOrigem = 10, NumeroNotaFiscalOrigem = "55", IdAnoAgricola = 1, IdCliente = 3, NumeroRomaneioDestino = 20, NumeroNotaFiscalDestino = "66" };

			var erro = Assert.Throws<Exception>(() => new RomaneioValidator().VerificaDuplicidades(documentos, Existentes()));

			// The final empty string adds a trailing line break. The expected order is origin
			// romaneio, origin nota, destination romaneio, then destination nota.
			Assert.Equal(string.Join(Environment.NewLine, "Romaneio 10 já lançado em 2023/2024 - VERÃO - SOJA!", "Nota Fiscal 55 já lançada!", "Romaneio 20 já lançado!", "Nota Fiscal 66 já lançada!", ""), erro.Message);
		}

		/// <summary>
		/// Destination numbers only clash when IdLocalDestino matches (4). With local 5 nothing is
		/// thrown, so Record.Exception returns null. State registration IE2 differs from IE1, so
		/// origin nota "55" is not flagged either. TrimEnd drops the trailing line break.
		/// </summary>
		[Theory]
		[InlineData(4, 30, null, "Romaneio 30 já lançado!")]
		[InlineData(4, null, "77", "Nota Fiscal 77 já lançada!")]
		[InlineData(5, 30, "77", null)]
		public void C4_61_verifica_duplicidades_por_local_de_destino(int idLocal, int? romaneio, string nota, string mensagem)
		{
			var documentos = new DocumentosDeRomaneioDTO { InscricaoEstadual = "IE2", NumeroNotaFiscalOrigem = "55", IdAnoAgricola = 1, IdLocalDestino = idLocal, NumeroRomaneioDestino = romaneio, NumeroNotaFiscalDestino = nota };

			var erro = Record.Exception(() => new RomaneioValidator().VerificaDuplicidades(documentos, Existentes()));

			Assert.Equal(mensagem, erro?.Message.TrimEnd());
		}
	}
}
