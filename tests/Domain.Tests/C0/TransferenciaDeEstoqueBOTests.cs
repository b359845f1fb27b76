/*
 * Exercises TransferenciaDeEstoqueBO from DTO copy through validation, paired exit and entry
 * movements at average cost, and posting into stock cards. The Repo helper mocks two storage
 * places in different companies, item 20 with unit 3, the inter-company parameter and session user
 * 7. Transferencia builds a 40-unit transfer from place 1 to place 2 on 10/05/2024, and the
 * movements and events take user 7 and unit 3 from those lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Moq;
using Xunit;

namespace Domain.Tests.C0
{
	public class TransferenciaDeEstoqueBOTests
	{
		/// <summary>
		/// porLote turns on lot control for the item, which makes Lote mandatory in Valida.
		/// </summary>
		static Mock<Domain.interfaces.IRepositorio> Repo(bool entreEmpresas = false, bool porLote = false)
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(1)).Returns(new LocalDeArmazenagemBO { Id = 1, IdEmpresa = 1, Nome = "SILO 1" });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(2)).Returns(new LocalDeArmazenagemBO { Id = 2, IdEmpresa = 2, Nome = "SILO 2" });
			repo.Setup(r => r.ItensDeEstoque.Consulta(20)).Returns(new ItemDeEstoqueBO { Id = 20, Nome = "SOJA", IdUnidade = 3, ControlarEstoquePorLote = porLote });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsBool("PERMITE_TRANSFERENCIAS_ENTRE_EMPRESAS")).Returns(entreEmpresas);
			repo.Setup(r => r.Usuarios.ConsultaUsuarioDaSessao()).Returns(new UsuarioBO { Id = 7 });
			return repo;
		}

		static TransferenciaDeEstoqueBO Transferencia(Mock<Domain.interfaces.IRepositorio> repo, decimal quantidade = 40m)
		{
			var t = new TransferenciaDeEstoqueBO { Id = 60 }.Com(repo);
			t.Atualiza(new TransferenciaDeEstoqueDTO { IdLocalDeOrigem = 1, IdLocalDeDestino = 2, IdItemDeEstoque = 20, Quantidade = quantidade, DataReferencia = new DateTime(2024, 5, 10), NumeroDocumento = "TR1" });
			return t;
		}

		[Fact]
		public void C0_53_atualiza_e_valida_a_transferencia()
		{
			var dto = new TransferenciaDeEstoqueDTO { IdLocalDeOrigem = 1, IdLocalDeDestino = 2, IdItemDeEstoque = 20, Quantidade = 40m, DataReferencia = new DateTime(2024, 5, 10), NumeroDocumento = "TR1", Lote = new LoteDeEstoqueDTO { Id = 5 } };
			var t = new TransferenciaDeEstoqueBO();
			t.Atualiza(dto);
			// IdLote is left out of Fakes.Copiou and checked separately, since it is read from the
			// nested Lote's Id 5.
			Fakes.Copiou(dto, t, "IdLote");
			Assert.Equal(5, t.IdLote);
			// Places 1 and 2 belong to companies 1 and 2, so this passes only because
			// inter-company transfers are allowed.
			Transferencia(Repo(entreEmpresas: true)).Valida();
		}

		[Fact]
		public void C0_53_recusa_locais_ausentes_ou_iguais_entre_empresas_sem_lote_e_sem_quantidade()
		{
			var repo = Repo(porLote: true);
			// An empty transfer looks up both places as 0, which resolve to the same place. That
			// is why the same-place message joins the missing-value messages.
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(0)).Returns(new LocalDeArmazenagemBO { IdEmpresa = 9 });
			var vazia = new TransferenciaDeEstoqueBO { IdItemDeEstoque = 20 }.Com(repo);
			// Each message ends with a newline, hence the trailing empty string in the join.
			Assert.Equal(string.Join(Environment.NewLine, "Local de origem não informado!", "Local de destino não informado!", "Local de destino igual ao de origem!", "Lote não informado!", "Data de referência não informada!", "Quantidade inválida!", ""),
				Assert.Throws<Exception>(() => vazia.Valida()).Message);
			var entreEmpresas = Transferencia(Repo());
			// Without the parameter, the same transfer from company 1 to company 2 fails with only
			// this message.
			Assert.Equal("Transferência entre empresas não permitida!" + Environment.NewLine, Assert.Throws<Exception>(() => entreEmpresas.Valida()).Message);
		}

		[Fact]
		public void C0_54_cria_saida_e_entrada_ao_custo_medio()
		{
			var repo = Repo();
			// Origin balance on the transfer date: 100 units worth 250, an average cost of 2.5.
			repo.Setup(r => r.SaldosDeEstoque.ConsultaSaldo(1, 20, null, new DateTime(2024, 5, 10))).Returns(new SaldoDeEstoqueBO { Quantidade = 100m, Valor = 250m, CustoMedio = 2.5m });
			var movimentos = Transferencia(repo).CriaMovimentos();
			// 40 × 2.5 = 100 on both sides, and each history names the other place.
			Assert.Equal(new[] { "SAIDA:1:40:100:TRANSFERÊNCIA PARA SILO 2", "ENTRADA:2:40:100:TRANSFERÊNCIA DE SILO 1" }, movimentos.Select(m => $"{m.Natureza}:{m.IdLocal}:{m.Quantidade:0}:{m.Valor:0}:{m.Historico}"));
			Assert.All(movimentos, m => Assert.Equal("Transferência|60|7|3|TR1", $"{m.Origem}|{m.IdOrigem}|{m.IdUsuario}|{m.IdUnidadeDeMedida}|{m.NumeroDocumento}"));
			// Moving the whole 100 units carries the whole 250.
			Assert.Equal(250m, Transferencia(repo, 100m).CriaMovimentos()[1].Valor);
			// With no balance set up, the movements are valued at 0.
			Assert.Equal(0m, Transferencia(Repo()).CriaMovimentos()[0].Valor);
		}

		/// <summary>
		/// Origin card opening at 100 units worth 250, with a later exit of 10 on 20/05 valued at
		/// 20.
		/// </summary>
		static FichaDeEstoqueBO Origem(Mock<Domain.interfaces.IRepositorio> repo) => new FichaDeEstoqueBO { IdLocalDeArmazenagem = 1, IdItemDeEstoque = 20, QuantidadeInicial = 100m, ValorInicial = 250m,
			Itens = new List<FichaDeEstoqueBO.Item> { new FichaDeEstoqueBO.Item { Id = 9, Natureza = "SAIDA", Origem = "AplicacaoDeInsumos", DataReferencia = new DateTime(2024, 5, 20), QuantidadeMovimento = 10m, ValorMovimento = 20m, ValorOriginalMovimento = 20m } } }.Com(repo);

		[Fact]
		public void C0_55_lanca_nas_fichas_recalcula_e_gera_eventos_de_valor_alterado()
		{
			var repo = Repo();
			var origem = Origem(repo);
			var fichas = new List<FichaDeEstoqueBO> { origem };

			var eventos = Transferencia(repo).TransfereEstoque(fichas);

			// The transfer exit on 10/05 lands before the 20/05 exit. 40 worth 100 leaves 60 worth
			// 150, so the later exit is revalued to 10 × 2.5 = 25, leaving 50 worth 125.
			Assert.Equal(new[] { "SAIDA:40:100:60:150", "SAIDA:10:25:50:125" }, origem.Itens.Select(i => $"{i.Natureza}:{i.QuantidadeMovimento:0}:{i.ValorMovimento:0}:{i.QuantidadeSaldo:0}:{i.ValorSaldo:0}"));
			// No card existed for place 2, so one is added to the list holding the 40-unit entry.
			var destino = fichas[1];
			Assert.Equal(new object[] { 2, 20, "ENTRADA:40:100:40:100" }, new object[] { destino.IdLocalDeArmazenagem, destino.IdItemDeEstoque, destino.Itens.Select(i => $"{i.Natureza}:{i.QuantidadeMovimento:0}:{i.ValorMovimento:0}:{i.QuantidadeSaldo:0}:{i.ValorSaldo:0}").Single() });
			// Revaluing the exit from 20 to 25 yields one event for movement 9 by user 7.
			var evento = Assert.Single(eventos);
			Assert.Equal(new object[] { "ValorDeSaidaDeEstoqueAlterado", 9, 7 }, new object[] { evento.Classe, evento.IdOrigem, evento.IdUsuario });
		}

		[Fact]
		public void C0_55_recusa_sem_ficha_de_origem_ou_saldo_insuficiente()
		{
			var repo = Repo();
			// An empty card list contains no origin card.
			Assert.Equal("Ficha de estoque do local de origem não encontrada!", Assert.Throws<Exception>(() => Transferencia(repo).TransfereEstoque(new List<FichaDeEstoqueBO>())).Message);
			// 150 exceeds the 100 on hand, and the date appears as 10/05/2024 inside Fakes.EmPtBr.
			Fakes.EmPtBr(() => Assert.Equal("Quantidade insuficiente de SOJA em SILO 1 no dia 10/05/2024!" + Environment.NewLine,
				Assert.Throws<Exception>(() => Transferencia(repo, 150m).TransfereEstoque(new List<FichaDeEstoqueBO> { Origem(repo) })).Message));
		}
	}
}
