/*
 * Tests FaturaFactory, which drafts faturas from outbound notas fiscais or from debit notes,
 * against a mocked repository. Repo supplies company 1, client 9, any agricultural year, unit 6
 * (SC, 60 kg) and the agricultural vertical. Nota builds an outbound nota whose items split its
 * value evenly and all belong to grain contract 7. Without a contract id, lines are priced from
 * the notas' values and one duplicata is issued. With contract 7, lines use the contract price and
 * duplicatas follow its installments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Servicos;
using Domain.Vendas;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class FaturaFactoryTests
	{
		static Mock<IRepositorio> Repo()
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.Empresas).Setup(e => e.ConsultaEmpresa(1)).Returns(new EmpresaBO { Nome = "FAZENDA", RazaoSocial = "FAZENDA LTDA" });
			repo.Com(r => r.ClientesFornecedores).Setup(c => c.Consulta(9)).Returns(new ClienteFornecedorBO { Nome = "ACME" });
			repo.Com(r => r.AnosAgricolas).Setup(a => a.ConsultaAno(It.IsAny<int>())).Returns(new AnoAgricolaBO { AnoFormatado = "2023/2024" });
			repo.Com(r => r.UnidadesDeMedida).Setup(u => u.ConsultaUnidade(6)).Returns(new UnidadeDeMedidaBO { Abreviatura = "SC", FatorDeConversaoParaKg = 60m });
			repo.Com(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametro("VERTICAL")).Returns("Agrícola");
			return repo;
		}

		/// <summary>
		/// Every item uses unit 6 and contract 7; each item's value is the nota value divided by
		/// the item count, so 900 over two items gives 450 each.
		/// </summary>
		static NotaFiscalDeSaidaBO Nota(Mock<IRepositorio> repo, int id, decimal valor, params decimal[] quantidades)
		{
			var nota = new NotaFiscalDeSaidaBO { Repositorio = repo.Object, Id = id, IdTipo = 1, IdEmpresa = 1, IdCliente = 9, IdAnoAgricola = 2, NumeroNotaFiscal = id.ToString(), SerieNotaFiscal = "1", ValorLiquido = valor, DataDeEmissao = D(2024, 5, id).AddHours(9) };
			foreach (var q in quantidades) nota.AdicionaItem(new NotaFiscalDeSaidaBO.Item { Quantidade = q, ValorLiquido = valor / quantidades.Length, IdUnidadeDeMedida = 6, IdContratoDeVendaDeGraos = 7 });
			return nota;
		}

		[Fact]
		public void C3_09_rascunho_de_fatura_de_notas_de_saida()
		{
			var repo = Repo();
			var fatura = new FaturaFactory(repo.Object).CriaFaturaDeNotasFiscaisDeSaida(new[] { Nota(repo, 3, 900m, 10m, 20m), Nota(repo, 4, 100m, 3m) });

			Assert.Equal(D(2024, 5, 4), fatura.DataDeEmissao);
			Assert.Equal("FAZENDA", fatura.NomeDaEmpresa);
			Assert.Equal("ACME", fatura.NomeDoCliente);
			Assert.Equal("2023/2024", fatura.NomeDoAnoAgricola);
			// There is one fatura line per nota: nota 3 has 10 + 20 = 30 units for 900, so its
			// unit price is 30. The totals are 900 + 100 = 1000 and 30 + 3 = 33, paid by a single
			// 1/1 duplicata.
			Assert.Equal(1000m, fatura.ValorTotalLiquido);
			Assert.Equal(33m, fatura.QuantidadeTotal);
			var item = fatura.Itens[0];
			Assert.Equal("NOTA FISCAL 3/1", item.Especificacao);
			Assert.Equal(30m, item.PrecoUnitario);
			Assert.Equal("SC", item.UnidadeDeMedida);
			Assert.Equal(7, item.IdContrato);
			var duplicata = Assert.Single(fatura.Duplicatas);
			Assert.Equal(1000m, duplicata.Valor);
			Assert.Equal("1/1", duplicata.NumeroParcela);
		}

		[Theory]
		[InlineData("fatura", "Operação não permitida para notas fiscais-fatura!")]
		[InlineData("Cancelada", "Operação não permitida para notas canceladas!")]
		[InlineData("Rejeitada", "Operação não permitida para notas rejeitadas!")]
		[InlineData("empresa", "Operação não permitida para notas de emitentes diferentes!")]
		[InlineData("cliente", "Operação não permitida para notas de destinatários diferentes!")]
		[InlineData("ano", "Operação não permitida para notas de anos agrícola diferentes!")]
		[InlineData("faturada", "Operação não permitida para notas já faturadas!")]
		public void C3_09_recusa_notas_invalidas(string caso, string erro)
		{
			var repo = Repo();
			var nota = Nota(repo, 4, 100m, 3m);
			// Each case breaks one rule on nota 4 while nota 3 stays valid; any case not listed
			// sets SituacaoNFe to the case text.
			switch (caso)
			{
				case "fatura": nota.IdTipo = 2; break;
				case "empresa": nota.IdEmpresa = 2; break;
				case "cliente": nota.IdCliente = 2; break;
				case "ano": nota.IdAnoAgricola = 3; break;
				case "faturada": nota.IdsFaturas.Add(1); break;
				default: nota.SituacaoNFe = caso; break;
			}
			var notas = new[] { Nota(repo, 3, 900m, 10m), nota };
			Assert.Equal(erro, Assert.Throws<Exception>(() => new FaturaFactory(repo.Object).CriaFaturaDeNotasFiscaisDeSaida(notas)).Message);
		}

		/// <summary>
		/// Contract 7 has a fixed price of 100 and a volume of 1000, and criterio defaults to
		/// ORIGEM.
		/// </summary>
		static ContratoDeVendaDeGraosBO Contrato(string criterio = "ORIGEM") => new ContratoDeVendaDeGraosBO
		{
			Id = 7, Numero = "C7", Criterio = criterio, Tipo = Constants.Constants.TipoDeContratoDeVendaDeGraos.PrecoFixo, PrecoDeVenda = 100m, VolumeNegociado = 1000,
		};

		[Fact]
		public void C3_10_rascunho_de_fatura_pelo_preco_do_contrato_com_arredondamento_e_parcelas()
		{
			var repo = Repo();
			var contrato = Contrato();
			contrato.AdicionaParcela(new ContratoDeVendaDeGraosBO.Parcela { Data = D(2024, 6, 1), Quantidade = 300 });
			contrato.AdicionaParcela(new ContratoDeVendaDeGraosBO.Parcela { Data = D(2024, 7, 1), Quantidade = 700 });
			repo.Com(r => r.ContratosDeVendaDeGraos).Setup(c => c.Consulta(7)).Returns(contrato);
			// The notas' own value of 1 is ignored here: lines are priced at the contract's 100,
			// so 10 units give 1000 and 6.66 give 666.
			var notas = new[] { Nota(repo, 3, 1m, 5m, 5m), Nota(repo, 4, 1m, 6.66m) };

			var fatura = new FaturaFactory(repo.Object).CriaFaturaDeNotasFiscaisDeSaida(notas, 7);

			Assert.Equal(100m, fatura.Itens[0].PrecoUnitario);
			Assert.Equal(10m, fatura.Itens[0].Quantidade);
			Assert.Equal(666m, fatura.Itens[1].ValorBruto);
			Assert.Equal(16.66m, fatura.QuantidadeTotal);
			Assert.Equal(1666m, fatura.ValorTotalLiquido);
			// Duplicatas follow each installment's share of the 1000 volume: 1666 × 300/1000 =
			// 499.8 and 1666 × 700/1000 = 1166.2, numbered n/2.
			Assert.Equal(new[] { 499.8m, 1166.2m }, fatura.Duplicatas.Select(d => d.Valor));
			Assert.Equal("2/2", fatura.Duplicatas[1].NumeroParcela);
		}

		[Fact]
		public void C3_10_volume_total_do_contrato_arredonda_ao_valor_do_contrato()
		{
			var repo = Repo();
			repo.Com(r => r.UnidadesDeMedida).Setup(u => u.ConsultaUnidade(6)).Returns(new UnidadeDeMedidaBO { Abreviatura = "KG", FatorDeConversaoParaKg = 1m });
			var contrato = Contrato();
			contrato.VolumeNegociado = 3;
			repo.Com(r => r.ContratosDeVendaDeGraos).Setup(c => c.Consulta(7)).Returns(contrato);

			var fatura = new FaturaFactory(repo.Object).CriaFaturaDeNotasFiscaisDeSaida(new[] { Nota(repo, 3, 1m, 1m), Nota(repo, 4, 1m, 1m), Nota(repo, 5, 1m, 1m) }, 7);

			// Each line alone rounds to 1.67, but the three notas cover the whole 3-unit contract
			// volume and the expected total is 5. The last line therefore takes 1.66, so that 1.67
			// + 1.67 + 1.66 = 5.
			Assert.Equal(new[] { 1.67m, 1.67m, 1.66m }, fatura.Itens.Select(i => i.ValorBruto));
			Assert.Equal((1.66m, 1.66m), (fatura.Itens[2].ValorLiquido, fatura.Itens[2].PrecoUnitario));
			Assert.Equal((5m, 5m), (fatura.ValorTotalBruto, fatura.ValorTotalLiquido));
			Assert.Equal(5m, Assert.Single(fatura.Duplicatas).Valor);

			// Three one-unit installments make the duplicatas mirror the three line values.
			foreach (var dia in new[] { 1, 2, 3 }) contrato.AdicionaParcela(new ContratoDeVendaDeGraosBO.Parcela { Data = D(2024, 6, dia), Quantidade = 1 });
			var parcelada = new FaturaFactory(repo.Object).CriaFaturaDeNotasFiscaisDeSaida(new[] { Nota(repo, 3, 1m, 1m), Nota(repo, 4, 1m, 1m), Nota(repo, 5, 1m, 1m) }, 7);
			Assert.Equal(new[] { 1.67m, 1.67m, 1.66m }, parcelada.Duplicatas.Select(d => d.Valor));
		}

		[Theory]
		[InlineData(0, null)]
		[InlineData(4, "Operação não permitida para notas já faturadas!")]
		public void C3_10_peso_no_destino_usa_a_quantidade_apropriada_ao_contrato(int jaFaturado, string erro)
		{
			var repo = Repo();
			repo.Com(r => r.ContratosDeVendaDeGraos).Setup(c => c.Consulta(7)).Returns(Contrato("DESTINO"));
			var nota = Nota(repo, 3, 1m, 5m, 5m, 5m);
			nota.Itens[0].Id = 101;
			nota.Itens[1].Id = 102;
			nota.Itens[2].Id = 103;
			var confirmacao = new ConfirmacaoDeEntregaBO();
			// With criterio DESTINO, quantities come from the delivery confirmation. The expected
			// 7 matches 4 apportioned to contract 7 on item 101 plus the 3 delivered without
			// apportionment on item 102; item 103 went wholly to contract 8. At price 100, that
			// gives 700.
			foreach (var (idItem, quantidade, apropriacoes) in new[] { (101, 5m, new[] { (7, 4m), (8, 1m) }), (102, 3m, new (int, decimal)[0]), (103, 5m, new[] { (8, 5m) }) })
			{
				var item = new ConfirmacaoDeEntregaBO.Item { IdItemDeNota = idItem, Quantidade = quantidade };
				foreach (var (idContrato, q) in apropriacoes) item.AdicionaApropriacao(new ConfirmacaoDeEntregaBO.ApropriacaoPorContrato { IdContrato = idContrato, Quantidade = q });
				confirmacao.AdicionaItem(item);
			}
			repo.Com(r => r.ConfirmacoesDeEntrega).Setup(c => c.ConsultaConfirmacaoDaNota(3)).Returns(confirmacao);
			var faturaAnterior = new FaturaBO();
			// A previous fatura already holding 4 units of nota 3 makes the factory refuse the
			// nota; with 0, it goes through.
			faturaAnterior.AdicionaItem(new FaturaBO.Item { IdOrigem = 3, Quantidade = jaFaturado });
			repo.Com(r => r.Faturas).Setup(f => f.ListaFaturasDeNotaFiscalDeSaida(3)).Returns(new List<FaturaBO> { faturaAnterior });

			// Record.Exception also catches failing assertions inside the block, so the
			// null-expected case passes only if the fatura was built and both totals matched.
			var falha = Record.Exception(() =>
			{
				var fatura = new FaturaFactory(repo.Object).CriaFaturaDeNotasFiscaisDeSaida(new[] { nota }, 7);
				Assert.Equal(7m, fatura.QuantidadeTotal);
				Assert.Equal(700m, fatura.ValorTotalLiquido);
			});
			Assert.Equal(erro, falha?.Message);
		}

		[Theory]
		[InlineData(8, "Nota não vinculada ao contrato C7!", false)]
		[InlineData(8, "Nota não vinculada ao contrato C7!", true)]
		[InlineData(7, "O preço do contrato não foi fixado!", false)]
		public void C3_10_recusa_nota_de_outro_contrato_e_preco_a_fixar(int idContratoDaNota, string erro, bool comNotaDoContrato)
		{
			var repo = Repo();
			var contrato = Contrato();
			contrato.Tipo = Constants.Constants.TipoDeContratoDeVendaDeGraos.PrecoAFixar;
			repo.Com(r => r.ContratosDeVendaDeGraos).Setup(c => c.Consulta(7)).Returns(contrato);
			var nota = Nota(repo, 3, 1m, 5m);
			nota.Itens[0].IdContratoDeVendaDeGraos = idContratoDaNota;
			// Whether the mismatched nota is alone or second, and although the price is also
			// unfixed, the linkage message is expected; the price message appears only when the
			// nota belongs to contract 7.
			var notas = comNotaDoContrato ? new[] { Nota(repo, 2, 1m, 5m), nota } : new[] { nota };
			Assert.Equal(erro, Assert.Throws<Exception>(() => new FaturaFactory(repo.Object).CriaFaturaDeNotasFiscaisDeSaida(notas, 7)).Message);
		}

		[Fact]
		public void C3_11_rascunho_de_fatura_de_servicos_das_notas_de_debito()
		{
			var repo = Repo();
			var nota = new NotaDeDebitoBO { Id = 5, IdEmpresa = 1, IdCliente = 9, Repositorio = repo.Object };
			nota.AdicionaItem(new NotaDeDebitoBO.Item { Valor = 250m });
			repo.Com(r => r.NotasDeDebito).Setup(n => n.ListaNotas(It.IsAny<IEnumerable<int>>())).Returns(new List<NotaDeDebitoBO> { nota });

			// Debit-note faturas have type Servicos and name the company by its razão social
			// rather than by Nome. The line describes the debit note and the client, and the
			// single duplicata falls due today.
			var fatura = new FaturaFactory(repo.Object).CriaFaturaDeNotasDeDebito(new[] { 5 });

			Assert.Equal("Servicos", fatura.TipoDeFatura);
			Assert.Equal("FAZENDA LTDA", fatura.NomeDaEmpresa);
			var item = Assert.Single(fatura.Itens);
			Assert.Equal("NOTA DE DÉBITO Nota de Débito 5 - ACME", item.Especificacao);
			Assert.Equal(250m, fatura.ValorTotalLiquido);
			Assert.Equal(DateTime.Today, Assert.Single(fatura.Duplicatas).DataVencimento);
			// Asking for ids 5 and 6 when the repository returns only note 5 is refused.
			Assert.Equal("Uma ou mais notas de débito não foram encontradas!", Assert.Throws<Exception>(() => new FaturaFactory(repo.Object).CriaFaturaDeNotasDeDebito(new[] { 5, 6 })).Message);
		}
	}
}
