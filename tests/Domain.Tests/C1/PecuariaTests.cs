/*
 * Exercises the pesagem/vacinação business object from start to finish. It covers updating the
 * object from a DTO, splitting its animals into weighing, transfer and breeding groups, and
 * deriving herd movements, stock withdrawals of the dosed insumos and the accounting entry for
 * their consumption. Each test builds its object through Pesagem, which fixes Id 8, date
 * 2024-03-05, pecuária local 5 and armazenagem local 7, so those numbers reappear in the expected
 * values. The stock and accounting tests share RepoInsumos for the mocked repository and ComDoses
 * for a three-animal object with doses. ContabilizaConsumo is fed the movements returned by
 * GeraBaixasDeEstoqueDeInsumos, so the two run in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Pecuaria;
using Moq;
using Constants.VO;
using Xunit;
using Dto = DataTransfer.DTO.PesagemVacinacaoDTO;

namespace Domain.Tests.C1
{
	public class PecuariaTests
	{
		/// <summary>
		/// IdAnimal is always 100 + id, so animal 1 appears as 101 in the asserts; a null destino
		/// keeps the animal at the pecuária local, a non-null one marks it for transfer.
		/// </summary>
		static PesagemVacinacaoBO.Item Animal(int id, decimal peso, int? destino) => new PesagemVacinacaoBO.Item { Id = id, IdAnimal = 100 + id, Peso = peso, IdLocalDeDestino = destino };

		static PesagemVacinacaoBO Pesagem(params PesagemVacinacaoBO.Item[] itens)
		{
			var bo = new PesagemVacinacaoBO { Id = 8, DataRealizacao = new DateTime(2024, 3, 5), IdLocalDePecuaria = 5, IdLocalDeArmazenagem = 7 };
			bo.AdicionaItens(itens);
			return bo;
		}

		[Fact]
		public void C1_30_Atualiza_reaproveita_animais_e_insumos_e_cria_as_doses_por_animal()
		{
			// Starts from one stored item with Id 1; the DTO item with Id 1 must update that same
			// instance (checked with Assert.Same), while the DTO item with Id 0 is appended as a
			// new one.
			var bo = Pesagem(Animal(1, 0m, null));
			var mantido = bo.Itens[0];
			bo.Atualiza(new Dto { DataRealizacao = new DateTime(2024, 4, 1), IdLocalDePecuaria = 6, IdLocalDeArmazenagem = 9,
				Insumos = new List<Dto.Insumo> { new Dto.Insumo { Id = 0, IdItemDeEstoque = 30 }, new Dto.Insumo { Id = 0, IdItemDeEstoque = 31 } },
				Itens = new List<Dto.Item> {
					new Dto.Item { Id = 1, IdAnimal = 101, CodigoAnimal = "A1", Peso = 320m, SubItens = new List<Dto.Item.SubItem> { new Dto.Item.SubItem { Quantidade = 2m }, new Dto.Item.SubItem { Quantidade = 0m } } },
					new Dto.Item { Id = 0, IdAnimal = 102, IdLocalDeDestino = 6, NomeDoTouro = "TOURO", SubItens = new List<Dto.Item.SubItem> { new Dto.Item.SubItem { Quantidade = 1m }, new Dto.Item.SubItem { Quantidade = 5m } } } } });

			Assert.Equal(new object[] { new DateTime(2024, 4, 1), 6, 9 }, new object[] { bo.DataRealizacao, bo.IdLocalDePecuaria, bo.IdLocalDeArmazenagem });
			Assert.Equal(new[] { 30, 31 }, bo.Insumos.Select(i => i.IdItemDeEstoque));
			Assert.Same(mantido, bo.Itens[0]);
			Assert.Equal(new object[] { "A1", 320m }, new object[] { mantido.CodigoAnimal, mantido.Peso });
			Assert.Equal(new[] { 2m, 0m }, mantido.SubItens.Select(s => s.Quantidade));
			Assert.Equal(new[] { 1m, 5m }, bo.Itens[1].SubItens.Select(s => s.Quantidade));
			// Every dose of the kept animal carries that animal's item Id, 1.
			Assert.Equal(new[] { 1 }, mantido.SubItens.Select(s => s.IdItemDePesagemVacinacao).Distinct());
			// The groupings in this case: only the weighed animal without destino counts as
			// pesagem, while the animal with IdLocalDeDestino 6 counts as transferência and,
			// having NomeDoTouro, also as cobertura.
			Assert.Equal(new[] { mantido }, bo.ItensDePesagem);
			Assert.Equal(new[] { bo.Itens[1] }, bo.ItensDeTransferencia);
			Assert.Equal(new[] { bo.Itens[1] }, bo.ItensDeCobertura);

			// Applying the same DTO twice must leave exactly animals 103 and 104, so the item list
			// is replaced rather than appended to, and the earlier items absent from this DTO are
			// dropped.
			var dto = new Dto { Insumos = new List<Dto.Insumo>(), Itens = new List<Dto.Item> { new Dto.Item { IdAnimal = 103 }, new Dto.Item { IdAnimal = 104 } } };
			bo.Atualiza(dto);
			bo.Atualiza(dto);
			Assert.Equal(new[] { 103, 104 }, bo.Itens.Select(i => i.IdAnimal));
		}

		[Fact]
		public void C1_31_GeraMovimentoDePesagem_so_dos_animais_pesados_que_ficam()
		{
			// Of the three animals only 1 has both a weight and no destino: 2 weighs 0 and 3
			// leaves for local 6, so the movement holds just (101, 320).
			var mov = Pesagem(Animal(1, 320m, null), Animal(2, 0m, null), Animal(3, 300m, 6)).GeraMovimentoDePesagem();
			Assert.Equal(new object[] { new DateTime(2024, 3, 5), 5, 8, TipoDeMovimentoDeRebanhoVO.Pesagem.Id, "Pesagem/vacinação 8", "Cabeça" },
				new object[] { mov.Data, mov.IdLocal, mov.IdPesagemVacinacao, mov.IdTipoDeMovimento, mov.NumeroDocumento, mov.UnidadeDoPreco });
			Assert.Equal(new[] { (101, 320m) }, mov.Itens.Select(i => (i.IdAnimal, i.Peso)));
			// With no qualifying animal the method returns null instead of an empty movement.
			Assert.Null(Pesagem(Animal(2, 0m, null)).GeraMovimentoDePesagem());
		}

		[Fact]
		public void C1_32_GeraTransferencias_uma_por_destino_com_saida_e_entrada()
		{
			// Destinos 6, 7, 6 give two transfers, destino 6 first with animals 101 and 103, then
			// 7 with 102; animal 4, with no destino, is left out. Each transfer pairs an exit
			// movement at origin local 5 with an entry movement at the destination.
			var transferencias = Pesagem(Animal(1, 320m, 6), Animal(2, 310m, 7), Animal(3, 300m, 6), Animal(4, 1m, null)).GeraTransferenciasDeAnimais();
			Assert.Equal(2, transferencias.Count);
			var t = transferencias[0];
			Assert.Equal(new object[] { 8, 5, TipoDeMovimentoDeRebanhoVO.SaidaPorTransferencia.Id, 6, TipoDeMovimentoDeRebanhoVO.EntradaPorTransferencia.Id },
				new object[] { t.IdPesagemVacinacao, t.MovimentoDeOrigem.IdLocal, t.MovimentoDeOrigem.IdTipoDeMovimento, t.MovimentoDeDestino.IdLocal, t.MovimentoDeDestino.IdTipoDeMovimento });
			Assert.Equal(new[] { 101, 103 }, t.MovimentoDeOrigem.Itens.Select(i => i.IdAnimal));
			Assert.Equal(new[] { 101, 103 }, t.MovimentoDeDestino.Itens.Select(i => i.IdAnimal));
			Assert.Equal(new[] { 102 }, transferencias[1].MovimentoDeDestino.Itens.Select(i => i.IdAnimal));
			Assert.Null(Pesagem(Animal(4, 1m, null)).GeraTransferenciasDeAnimais());
		}

		static Mock<IRepositorio> RepoInsumos()
		{
			// Adds only what the insumo tests read: item 30 with unit 2 and group 12, local names
			// built as PASTO plus the id, and a current saldo at armazenagem local 7 where item 30
			// costs 1.255 on average. Item 31 gets no setup.
			var repo = Fakes.Contabil();
			repo.Setup(r => r.ItensDeEstoque.Consulta(30)).Returns(new ItemDeEstoqueBO { Id = 30, Nome = "VACINA", IdUnidade = 2, IdGrupo = 12 });
			repo.Setup(r => r.UnidadesDeMedida.ConsultaUnidade(2)).Returns(new UnidadeDeMedidaBO { Abreviatura = "DS" });
			repo.Setup(r => r.LocaisDePecuaria.Consulta(It.IsAny<int>())).Returns((int id) => new LocalDePecuariaBO { Id = id, Nome = "PASTO " + id });
			repo.Setup(r => r.SaldosDeEstoque.ListaSaldosAtuaisDoLocal(7, It.IsAny<IEnumerable<int>>())).Returns(new List<SaldoDeEstoqueDTO> { new SaldoDeEstoqueDTO { IdItem = 30, CustoMedio = 1.255m } });
			return repo;
		}

		static PesagemVacinacaoBO ComDoses(Mock<IRepositorio> repo)
		{
			// Animals 1 and 3 stay at pecuária local 5 and animal 2 goes to 6; each receives 2
			// doses of insumo 30 and 0 of insumo 31.
			var bo = Pesagem(Animal(1, 0m, null), Animal(2, 0m, 6), Animal(3, 0m, null));
			bo.AdicionaInsumos(new[] { new PesagemVacinacaoBO.Insumo { Id = 1, IdItemDeEstoque = 30 }, new PesagemVacinacaoBO.Insumo { Id = 2, IdItemDeEstoque = 31 } });
			foreach (var item in bo.Itens)
				item.AdicionaSubItens(new[] { new PesagemVacinacaoBO.SubItem { IdInsumoDePesagemVacinacao = 1, Quantidade = 2m }, new PesagemVacinacaoBO.SubItem { IdInsumoDePesagemVacinacao = 2, Quantidade = 0m } });
			bo.Repositorio = repo.Object;
			return bo;
		}

		[Fact]
		public void C1_33_GeraBaixasDeEstoque_soma_as_doses_por_item_e_destino_ao_custo_medio_atual()
		{
			using (Fakes.PtBr())
			{
				var movimentos = ComDoses(RepoInsumos()).GeraBaixasDeEstoqueDeInsumos(77);

				// Doses are summed per local: local 5 gets 2 + 2 = 4 doses, 4 × 1.255 = 5.02, and
				// local 6 gets 2 doses, 2.51. The zero-quantity doses of insumo 31 yield no
				// movement.
				Assert.Equal(new[] { (5, 4m, 5.02m), (6, 2m, 2.51m) }, movimentos.Select(m => (m.LocalDePecuaria.Id, m.Quantidade, m.Valor)));
				var m1 = movimentos[0];
				Assert.Equal(new object[] { "SAIDA", 30, 7, 77, 8, "Pesagem/vacinação", 1.255m, "CONSUMO DE 4 DS DE VACINA EM PASTO 5" },
					new object[] { m1.Natureza, m1.IdItem, m1.IdLocal, m1.IdUsuario, m1.IdOrigem, m1.Origem, m1.CustoMedio, m1.Historico });
			}
			// An object with no animals is enough here, since the missing armazenagem local alone
			// makes the method throw.
			var semLocal = Pesagem();
			semLocal.IdLocalDeArmazenagem = null;
			Assert.Equal("Local de armazenagem não informado!", Assert.Throws<Exception>(() => semLocal.GeraBaixasDeEstoqueDeInsumos(1)).Message);
		}

		[Fact]
		public void C1_34_ContabilizaConsumo_debita_custo_por_pasto_e_credita_estoque_consolidado()
		{
			var repo = RepoInsumos();
			// The accounting step also needs an active ano for the pesagem date, the armazenagem
			// local's empresa (1), group 12's accounts (400 for stock, 500 for cost) and a centro
			// de custo per pecuária local.
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(new DateTime(2024, 3, 5))).Returns(new AnoAgricolaBO { Id = 24, Ativo = true });
			repo.Setup(r => r.LocaisDeArmazenagem.ConsultaLocal(7)).Returns(new LocalDeArmazenagemBO { Id = 7, IdEmpresa = 1 });
			repo.Setup(r => r.GruposDeEstoque.ConsultaGrupo(12)).Returns(new GrupoDeEstoqueBO { Id = 12, IdContaContabil = 400, IdCustoDespesa = 500 });
			repo.Setup(r => r.ContasContabeis.ConsultaConta(500)).Returns(new ContaContabilBO { Id = 500, GrupoDeOrcamentoAgricola = "CUSTOS FIXOS" });
			// Centro de custo ids are 60 + local id, so locals 5 and 6 map to 65 and 66.
			repo.Setup(r => r.CentrosDeCustos.Consulta("Local de pecuária", It.IsAny<int>())).Returns((string o, int id) => new CentroDeCustoBO { Id = 60 + id, IdUnidade = 3 });
			var bo = ComDoses(repo);
			var movimentos = bo.GeraBaixasDeEstoqueDeInsumos(77);

			var lancamento = bo.ContabilizaConsumo(movimentos);

			// The total, 7.53, is 5.02 + 2.51: one debit per pasto's centro de custo and a single
			// credit to the group's account 400 for the whole amount.
			Assert.Equal(new object[] { 24, 1, 7.53m, "CONSUMO DE VACINAS E MEDICAMENTOS EM PASTO 5" }, new object[] { lancamento.IdAnoAgricola, lancamento.IdEmpresa, lancamento.Valor, lancamento.Historico });
			Assert.Equal(new[] { (65, 5.02m), (66, 2.51m) }, lancamento.Debitos.Select(d => (d.IdCentroDeCustos.Value, d.ValorDebito.Value)));
			var credito = Assert.Single(lancamento.Creditos);
			Assert.Equal(new object[] { 400, 7.53m }, new object[] { credito.IdContaContabil, credito.ValorCredito });
			// An empty movement array yields no lançamento at all.
			Assert.Null(bo.ContabilizaConsumo(new MovimentoDeEstoqueBO[0]));

			// Replacing the ano setup with one whose Ativo is left unset makes the same call
			// throw, with the formatted year in the message.
			repo.Setup(r => r.AnosAgricolas.ConsultaAno(new DateTime(2024, 3, 5))).Returns(new AnoAgricolaBO { AnoFormatado = "2023/2024" });
			Assert.Equal("O ano agrícola 2023/2024 está encerrado!", Assert.Throws<Exception>(() => bo.ContabilizaConsumo(movimentos)).Message);
		}
	}
}
