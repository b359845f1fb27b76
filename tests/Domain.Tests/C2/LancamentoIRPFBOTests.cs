/*
 * Covers how an income-tax entry handles its partidas: updating from a DTO, cloning, balancing the
 * last debit or credit, consolidating, removing zeroed lines, validating, and pairing debits with
 * credits. Lancamento builds an entry dated 10/05/2024 for company 1. Texto renders each partida
 * as the first letter of its Natureza, then the account and value, and most asserts compare
 * against that text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Imobilizado;
using Domain.interfaces;
using Domain.IRPF;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;
using Partida = Domain.IRPF.LancamentoIRPFBO.Partida;

namespace Domain.Tests.C2
{
	public class LancamentoIRPFBOTests
	{
		readonly Mock<IRepositorio> repo = Repo();

		/// <summary>
		/// Builds a partida from an account, a debit, a credit and an optional rural property.
		/// </summary>
		static Partida P(int conta, decimal? debito, decimal? credito, int? imovel = null) => new Partida { IdContaIRPF = conta, ValorDebito = debito, ValorCredito = credito, IdImovelRural = imovel };

		LancamentoIRPFBO Lancamento(decimal valor, params Partida[] partidas)
		{
			var lancamento = new LancamentoIRPFBO(repo.Object) { DataReferencia = D(2024, 5, 10), Historico = "H", IdEmpresa = 1, Valor = valor };
			lancamento.AdicionaPartidas(partidas);
			return lancamento;
		}

		static string Texto(LancamentoIRPFBO lancamento) => string.Join(" ", lancamento.Partidas.Select(p => $"{p.Natureza[0]}{p.IdContaIRPF}={p.ValorDebito ?? p.ValorCredito}"));

		[Fact]
		public void C2_26_atualiza_reaproveitando_partidas_pelo_id_e_clona_partidas()
		{
			var lancamento = Lancamento(0, new Partida { Id = 5, IdContaIRPF = 1 }, new Partida { Id = 6 });
			var mantida = lancamento.Partidas[0];
			lancamento.Atualiza(new LancamentoIRPFDTO
			{
				Id = 3, Historico = "COMPRA", Valor = 80, IdOrigem = 44, DataReferencia = D(2024, 6, 1),
				Partidas = new List<LancamentoIRPFDTO.Partida> { new LancamentoIRPFDTO.Partida { Id = 5, IdContaIRPF = 7, ValorDebito = 80 }, new LancamentoIRPFDTO.Partida { IdContaIRPF = 8, ValorCredito = 80, IdImovelRural = 2 } }
			});
			// Partida 5 is matched by Id and updated in place. Partida 6 is dropped because the
			// DTO leaves it out, and the DTO partida without an Id is added.
			Assert.Same(mantida, lancamento.Partidas[0]);
			Assert.Equal("D7=80 C8=80", Texto(lancamento));
			// Every partida takes the entry's new Id 3.
			Assert.Equal(new[] { 3, 3 }, lancamento.Partidas.Select(p => p.IdLancamento));
			Assert.Equal(("COMPRA", 44), (lancamento.Historico, lancamento.IdOrigem.Value));

			var clone = lancamento.Partidas[1].Clona();
			Assert.NotSame(lancamento.Partidas[1], clone);
			// The clone is a new instance carrying the account, credit, property and repository.
			Assert.Equal((8, 80m, 2, repo.Object), (clone.IdContaIRPF, clone.ValorCredito.Value, clone.IdImovelRural.Value, clone.Repositorio));
			lancamento.RemovePartida(mantida);
			Assert.Single(lancamento.Partidas);

			var dto = new LancamentoIRPFDTO { Partidas = new List<LancamentoIRPFDTO.Partida> { new LancamentoIRPFDTO.Partida { IdContaIRPF = 7, ValorDebito = 50 }, new LancamentoIRPFDTO.Partida { IdContaIRPF = 8, ValorCredito = 50 } } };
			lancamento.Atualiza(dto);
			// Applying the same Id-less DTO twice still leaves two partidas, and the earlier C8=80
			// is gone too, so partidas without an Id replace the old ones rather than pile up.
			lancamento.Atualiza(dto);
			Assert.Equal("D7=50 C8=50", Texto(lancamento));
		}

		[Fact]
		public void C2_27_ajusta_a_ultima_partida_consolida_iguais_e_remove_zeradas()
		{
			var lancamento = Lancamento(100, P(1, 33.33m, null), P(1, 33.33m, null), P(2, 33.33m, null), P(3, null, 60), P(3, null, 39), P(4, null, 0), P(5, 0, null));
			// Debits total 99.99, so the missing 0.01 goes to the last debit, account 5, which
			// rises from 0 to 0.01. Credits total 99, so the last credit, account 4, goes from 0
			// to 1.
			lancamento.AjustaDebitos(100);
			lancamento.AjustaCreditos(100);
			Assert.Equal("D1=33.33 D1=33.33 D2=33.33 C3=60 C3=39 C4=1 D5=0.01", Texto(lancamento));

			// Limited to the first two credits (60 + 39 = 99), the gap of 1 goes to the last of
			// them, taking 39 to 40. The first three debits already make 99.99 and stay as they
			// are.
			lancamento.AjustaCreditos(lancamento.Creditos.Take(2), 100);
			lancamento.AjustaDebitos(lancamento.Debitos.Take(3), 99.99m);
			Assert.Equal("D1=33.33 D1=33.33 D2=33.33 C3=60 C3=40 C4=1 D5=0.01", Texto(lancamento));

			lancamento.Partidas[3].ValorCredito = 0;
			lancamento.ConsolidaPartidas();
			// After the 60 credit is zeroed, the two account 1 debits merge into 66.66 and the
			// account 3 credits into 0 + 40 = 40. The result lists debits before credits.
			lancamento.RemovePartidasZeradas();
			Assert.Equal("D1=66.66 D2=33.33 D5=0.01 C3=40 C4=1", Texto(lancamento));
		}

		[Fact]
		public void C2_28_valida_prazo_saldo_contas_e_imovel_rural()
		{
			// IRPF is closed up to 30/04/2024 and properties are required. Grade 3 is the deepest,
			// account 9 sits at grade 2, and account 1 is in the DESPESAS group.
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_IRPF")).Returns(D(2024, 4, 30));
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("IMOVEL_RURAL_OBRIGATORIO")).Returns(true);
			repo.M(r => r.Empresas).Setup(e => e.ConsultaEmpresa(It.IsAny<int>())).Returns((int id) => new EmpresaBO { Id = id, CnpjCpf = "C" + id, Nome = "Emp" + id });
			repo.M(r => r.ContasIRPF).Setup(c => c.ConsultaMaiorGrau()).Returns(3);
			repo.M(r => r.ContasIRPF).Setup(c => c.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaIRPFBO { Id = id, Nome = "Conta" + id, Grau = id == 9 ? 2 : 3, GrupoDoDRE = id == 1 ? "DESPESAS" : null, Repositorio = repo.Object });
			// Property 5 is explored by company 1 and enabled; property 6 is explored by company 2
			// and disabled.
			foreach (var (id, idEmpresa, habilitado) in new[] { (5, 1, true), (6, 2, false) })
			{
				var imovel = new ImovelRuralBO { Id = id, IsHabilitadoParaLancamentos = habilitado, Repositorio = repo.Object };
				imovel.AdicionaExploracao(new ImovelRuralBO.Exploracao { IdEmpresa = idEmpresa });
				repo.M(r => r.ImoveisRurais).Setup(i => i.ConsultaImovel(id)).Returns(imovel);
			}

			Lancamento(100, P(1, 100, null, 5), P(2, null, 100)).Valida();

			// Debits of 60 + 40 = 100 against a 90 credit break both totals. Account 1 lacks a
			// property, account 9 is not analytic, and property 6 is neither explored by company 1
			// nor enabled. Valida reports all six problems, each ended by a newline, rather than
			// stopping at the first.
			var erro = Assert.Throws<Exception>(() => Lancamento(100, P(1, 60, null), P(9, 40, null), P(2, null, 90, 6)).Valida()).Message;
			Assert.Equal(string.Concat(new[] { "Total dos créditos difere do total dos débitos!", "Total de créditos não corresponde ao valor total do lançamento!", "A conta fiscal Conta1 requer imóvel rural!",
				"A conta fiscal Conta9 não é analítica!", "O imóvel 6 não é explorado por Emp1!", "O imóvel 6 não está habilitado para lançamentos!" }.Select(l => l + Environment.NewLine)), erro);

			var encerrado = Lancamento(100, P(1, 100, null, 5), P(2, null, 100));
			encerrado.DataReferencia = D(2024, 4, 30);
			// A reference date equal to the closing date already counts as closed.
			PtBr(() => Assert.Equal("A contabilidade de 30/04/2024 já está encerrada!", Assert.Throws<Exception>(() => encerrado.ValidaDataDeReferencia()).Message));
			encerrado.IdOrigem = 3;
			encerrado.Valor = 90;
			// With IdOrigem set, changing Valor to 90 is refused even after the date moves past
			// the closing. Contains leaves room for other messages alongside this one.
			Assert.Contains("O valor de lançamentos originados na contabilidade gerencial não pode ser alterado!", Assert.Throws<Exception>(() => { encerrado.DataReferencia = D(2024, 5, 1); encerrado.Valida(); }).Message);
		}

		[Fact]
		public void C2_29_pareia_debitos_e_creditos_dividindo_valores()
		{
			var lancamento = Lancamento(100, P(1, 70, null), P(2, 30, null), P(3, null, 50), P(4, null, 50));
			var pares = lancamento.PareiaDebitosECreditos().Select(p => $"{((Partida)p.Primeiro).IdContaIRPF}>{((Partida)p.Segundo).IdContaIRPF}={((Partida)p.Segundo).ValorCredito}");
			// Debits are 70 and 30, credits 50 and 50. The 30 debit is paired first with credit 3,
			// the 20 left on credit 3 goes to debit 1, and debit 1's remaining 50 meets credit 4.
			Assert.Equal(new[] { "2>3=30", "1>3=20", "1>4=50" }, pares);
			// The split values live only in the pairs; the entry's own debit stays at 70.
			Assert.Equal(70m, lancamento.Partidas[0].ValorDebito);
		}
	}
}
