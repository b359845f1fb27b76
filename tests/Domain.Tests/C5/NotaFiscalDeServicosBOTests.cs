/*
 * Exercises NotaFiscalDeServicosBO against a mocked repository: refreshing from a DTO, building
 * the revenue and tax accounting entries, generating an invoice, checking and performing
 * cancellation, and building the GIF access key. Repo stubs the customer, the revenue and
 * deduction accounts and two taxes. Nota builds a note worth 1000 gross and 950 net, with one ISS
 * of 50 and two revenue lines of 600 and 400. A setup changed inside a test affects only notes
 * built afterwards from that same mock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Servicos;
using Domain.Vendas;
using Moq;
using Xunit;
using Nota = Domain.Servicos.NotaFiscalDeServicosBO;

namespace Domain.Tests.C5
{
	public class NotaFiscalDeServicosBOTests
	{
		/// <summary>
		/// Customer 7 uses client account 120; accounts 700 and 701 are gross revenue and 160 a
		/// revenue deduction; ISS carries withholding 150, debit 160 and credit 260, while tax 2
		/// has no accounts.
		/// </summary>
		static Mock<IRepositorio> Repo()
		{
			var repo = Fakes.Repo().ComContabilidade();
			repo.Sub(r => r.ClientesFornecedores).Setup(c => c.Consulta(7)).Returns(new ClienteFornecedorBO { IdContaCliente = 120 });
			var contas = repo.Sub(r => r.ContasContabeis);
			foreach (var id in new[] { 700, 701, 160 })
				contas.Setup(c => c.ConsultaConta(id)).Returns(new ContaContabilBO { Id = id, GrupoDoDRE = id == 160 ? "DEDUÇÕES DA RECEITA BRUTA" : "RECEITA BRUTA" });
			var impostos = repo.Sub(r => r.Impostos);
			impostos.Setup(i => i.ConsultaImposto(1)).Returns(new ImpostoBO { Nome = "ISS", IdContaContabilRetencao = 150, IdContaContabilDebito = 160, IdContaContabilCredito = 260 });
			impostos.Setup(i => i.ConsultaImposto(2)).Returns(new ImpostoBO { Nome = "PIS" });
			return repo;
		}

		static Nota Nota(Mock<IRepositorio> repo)
		{
			var nota = new Nota { Id = 40, NumeroDaNota = 1234, IdCliente = 7, NomeDoCliente = "ACME", IdEmpresa = 2, IdAnoAgricola = 24, DataDeEmissao = Fakes.D(2024, 4, 10),
				DataDeVencimento = Fakes.D(2024, 5, 10), ValorTotalDosServicos = 1000m, ValorTotalLiquido = 950m, Repositorio = repo.Object };
			// Tax 2 carries no amounts, so only the 50 of ISS counts toward the due and withheld
			// totals.
			nota.AdicionaImpostos(new[] { new Nota.Imposto { IdImposto = 1, ValorRetido = 50m, ValorDevido = 50m }, new Nota.Imposto { IdImposto = 2 } });
			// The 600 line has unit 3 and contract 12, the 400 line unit 4 and no contract; these
			// shares drive the apportionment in C5_45.
			nota.AdicionaReceitas(new[] { new Nota.Receita { IdContaContabil = 700, IdUnidadeDeNegocio = 3, IdContrato = 12, Valor = 600m },
				new Nota.Receita { IdContaContabil = 701, IdUnidadeDeNegocio = 4, Valor = 400m } });
			return nota;
		}

		[Fact]
		public void C5_43_Atualiza_recria_itens_impostos_receitas_e_reembolsos()
		{
			var nota = Nota(Repo());

			// The DTO replaces the whole item, tax, revenue and reimbursement lists, so the two
			// revenues and two taxes added by Nota are gone afterwards.
			nota.Atualiza(new NotaFiscalDeServicosDTO { NumeroDaNota = 55, NomeDoCliente = "BETA", InscricaoEstadualDoCliente = "IE9", ValorTotalDosServicos = 800m, ValorTotalLiquido = 760m,
				Itens = new List<NotaFiscalDeServicosDTO.Item> { new NotaFiscalDeServicosDTO.Item { Descricao = "Consultoria", Quantidade = 2m, ValorUnitario = 400m, Valor = 800m, IdContrato = 12 } },
				Impostos = new List<NotaFiscalDeServicosDTO.Imposto> { new NotaFiscalDeServicosDTO.Imposto { IdImposto = 1, ValorDevido = 40m, ValorRetido = 40m } },
				Receitas = new List<NotaFiscalDeServicosDTO.Receita> { new NotaFiscalDeServicosDTO.Receita { IdContaContabil = 700, Valor = 800m } },
				Reembolsos = new List<NotaFiscalDeServicosDTO.Reembolso> { new NotaFiscalDeServicosDTO.Reembolso { Descricao = "Frete", ValorDoReembolso = 30m } } });

			Assert.Equal((55, "BETA", "IE9", 760m), (nota.NumeroDaNota, nota.NomeDoCliente, nota.InscricaoEstadualDoCliente, nota.ValorTotalLiquido));
			Assert.Equal("Consultoria", Assert.Single(nota.Itens).Descricao);
			Assert.Equal(40m, Assert.Single(nota.Impostos).ValorDevido);
			Assert.Equal(800m, Assert.Single(nota.Receitas).Valor);
			Assert.Equal(30m, Assert.Single(nota.Reembolsos).ValorDoReembolso);
			// The due total is recomputed from the new tax: 40 rather than 50.
			Assert.Equal(40m, nota.ValorImpostosDevidos);
			// Items take the note's Id 40 even though the DTO item does not carry it.
			Assert.All(nota.Itens, i => Assert.Equal(40, i.IdNota));
		}

		[Fact]
		public void C5_44_ContabilizaReceita_debita_cliente_e_retencoes_e_credita_receitas()
		{
			var lancamento = Nota(Repo()).ContabilizaReceita();

			Assert.Equal((1000m, "NotaFiscalDeServicosReceita", "SERVIÇOS PRESTADOS A ACME NF 1234"), (lancamento.Valor.Value, lancamento.Origem, lancamento.Historico));
			// Client account 120 is debited the net 950 for customer 7 and withholding account 150
			// the 50 retained, so 950 + 50 balances the 1000 gross.
			Assert.Equal(new[] { (120, 950m, 7), (150, 50m, 0) }, lancamento.Debitos.Select(d => (d.IdContaContabil, d.ValorDebito.Value, d.IdClienteFornecedor ?? 0)));
			var receita = lancamento.Creditos[0];
			// A revenue with a contract is linked as Contrato de serviços with IdVinculo 12 and
			// keeps business unit 3.
			Assert.Equal((700, 600m, 3, 0, "Contrato de serviços", 12), (receita.IdContaContabil, receita.ValorCredito.Value, receita.IdUnidadeDeNegocios.Value, receita.IdClienteFornecedor.Value, receita.TipoDeVinculo, receita.IdVinculo.Value));
			Assert.Equal((701, 400m, (string)null), (lancamento.Creditos[1].IdContaContabil, lancamento.Creditos[1].ValorCredito.Value, lancamento.Creditos[1].TipoDeVinculo));
		}

		[Fact]
		public void C5_45_ContabilizaImpostos_rateia_a_despesa_pelas_receitas()
		{
			var repo = Repo();
			var nota = Nota(repo);

			var lancamento = nota.ContabilizaImpostos();

			Assert.Equal(50m, nota.ValorImpostosDevidos);
			// The 50 due is debited to account 160 by revenue share: 600/1000 × 50 = 30 to unit 3
			// and 400/1000 × 50 = 20 to unit 4.
			Assert.Equal(new[] { (160, 30m, 3), (160, 20m, 4) }, lancamento.Debitos.Select(d => (d.IdContaContabil, d.ValorDebito.Value, d.IdUnidadeDeNegocios.Value)));
			Assert.Equal(12, lancamento.Debitos[0].IdVinculo);
			// One credit for the full 50 goes to the tax's credit account 260.
			Assert.Equal((260, 50m), (lancamento.Creditos.Single().IdContaContabil, lancamento.Creditos.Single().ValorCredito.Value));

			// Swapping tax 1 for one without accounts makes a new note fail with the tax name in
			// the message.
			repo.Sub(r => r.Impostos).Setup(i => i.ConsultaImposto(1)).Returns(new ImpostoBO { Nome = "ISS" });
			Assert.Equal("A conta para débito do imposto ISS não foi definida no cadastro de impostos!", Assert.Throws<Exception>(() => Nota(repo).ContabilizaImpostos()).Message);
		}

		[Fact]
		public void C5_46_GeraFatura_com_um_item_e_uma_duplicata()
		{
			// The expected texts show 1.234 with a dot group separator, so they depend on the
			// culture active inside PtBr.
			Fakes.PtBr(() =>
			{
				var fatura = Nota(Repo()).GeraFatura();

				// The invoice carries the net 950, unit 3 of the first revenue line, and customer
				// 7.
				Assert.Equal(("Servicos", 950m, 3, 7), (fatura.TipoDeFatura, fatura.ValorTotalLiquido, fatura.IdUnidadeDeNegocio.Value, fatura.IdCliente));
				var item = Assert.Single(fatura.Itens);
				Assert.Equal(("NOTA FISCAL DE SERVIÇOS 1.234 - ACME", 40, 950m), (item.Especificacao, item.IdOrigem, item.ValorLiquido));
				var duplicata = Assert.Single(fatura.Duplicatas);
				// A single installment falls on the note's due date for the net amount.
				Assert.Equal(("NF 1.234", Fakes.D(2024, 5, 10), 950m), (duplicata.NumeroDocumento, duplicata.DataVencimento, duplicata.ValorPrincipal));
			});
		}

		[Fact]
		public void C5_47_VerificaPreCondicoesDeCancelamento()
		{
			var repo = Repo();
			var faturas = repo.Sub(r => r.Faturas);
			Nota(repo).VerificaPreCondicoesDeCancelamento();

			var cancelada = Nota(repo);
			cancelada.DataDoCancelamento = Fakes.D(2024, 4, 11);
			// A cancellation date already set blocks another cancellation.
			Assert.Equal("Nota já cancelada!", Assert.Throws<Exception>(() => cancelada.VerificaPreCondicoesDeCancelamento()).Message);
			var rps = Nota(repo);
			rps.NumeroDaNota = 0;
			rps.NumeroDoRPS = 5;
			// Note number 0 with RPS number 5 counts as an RPS not yet converted.
			Assert.Equal("RPS ainda não convertido em nota fiscal!", Assert.Throws<Exception>(() => rps.VerificaPreCondicoesDeCancelamento()).Message);

			var fatura = new FaturaBO { Id = 77 };
			fatura.AdicionaItens(new[] { new FaturaBO.Item(), new FaturaBO.Item() });
			faturas.Setup(f => f.ConsultaFaturaDeNotaFiscalDeServicos(40)).Returns(fatura);
			// An invoice holding two items counts as multiple and blocks cancellation.
			Assert.Equal("Nota Fiscal contida em uma fatura múltipla. É necessário removê-la da fatura antes do cancelamento!", Assert.Throws<Exception>(() => Nota(repo).VerificaPreCondicoesDeCancelamento()).Message);
			// With both conditions true, the received-installment message wins and names invoice
			// 77.
			fatura.AdicionaDuplicata(new FaturaBO.Duplicata { ValorRecebido = 1m });
			Assert.Equal("Nota Fiscal já recebida ou parcialmente recebida. É necessário substituí-la na fatura 77 antes do cancelamento!", Assert.Throws<Exception>(() => Nota(repo).VerificaPreCondicoesDeCancelamento()).Message);
		}

		[Fact]
		public void C5_47_CancelaNota_exclui_lancamentos_e_libera_faturaveis()
		{
			var repo = Repo();
			var lancamentos = repo.Sub(r => r.LancamentosContabeis);
			lancamentos.Setup(l => l.Consulta("NotaFiscalDeServicosReceita", 40)).Returns(new LancamentoContabilBO { IdAnoAgricola = 24 });
			var faturavel = new FaturavelBO { IdItemDeNotaFiscal = 9, Situacao = "Faturado" };
			var faturaveis = repo.Sub(r => r.Faturaveis);
			faturaveis.Setup(f => f.ListaFaturaveisRelacionadosANotaDeServicos(40)).Returns(new List<FaturavelBO> { faturavel });
			var nota = Nota(repo);

			nota.CancelaNota();

			// The cancellation date is today, not a date taken from the note.
			Assert.Equal(DateTime.Today, nota.DataDoCancelamento);
			lancamentos.Verify(l => l.Exclui("NotaFiscalDeServicosReceita", 40));
			lancamentos.Verify(l => l.Exclui("NotaFiscalDeServicosImpostos", 40));
			// The linked billable record loses its note item link, returns to Faturamento
			// autorizado, and is the only record passed to Salva.
			Assert.Equal((null, "Faturamento autorizado"), (faturavel.IdItemDeNotaFiscal, faturavel.Situacao));
			faturaveis.Verify(f => f.Salva(It.Is<IEnumerable<FaturavelBO>>(l => l.Single() == faturavel)));
		}

		/// <summary>
		/// The series becomes three characters: 1 gives 001, null gives 000, abcd is upper-cased
		/// and cut to ABC.
		/// </summary>
		[Theory]
		[InlineData("1", "001")]
		[InlineData(null, "000")]
		[InlineData("abcd", "ABC")]
		public void C5_48_GeraChaveDeAcessoPlataformaGif(string serie, string serieNaChave)
		{
			var repo = Repo();
			// The headquarters address supplies municipality 5, whose state 51 opens the key.
			var empresa = new EmpresaBO { CnpjCpf = "12.345.678/0001-90" };
			empresa.AdicionaEndereco(new EmpresaBO.Endereco { IsSede = true, IdMunicipio = 5 });
			repo.Sub(r => r.Empresas).Setup(e => e.ConsultaEmpresa(2)).Returns(empresa);
			repo.Sub(r => r.Municipios).Setup(m => m.ConsultaMunicipio(5)).Returns(new MunicipioBO { IdEstado = 51 });
			var nota = Nota(repo);
			nota.Serie = serie;

			nota.GeraChaveDeAcessoPlataformaGif();

			// Expected key: state 51, the CNPJ digits without punctuation, a fixed 90, the series,
			// the note number padded to nine digits, then nine digits that must not all be zero.
			Assert.Matches("^5112345678000190" + "90" + serieNaChave + "000001234" + @"\d{9}$", nota.ChaveDeAcesso);
			Assert.NotEqual("000000000", nota.ChaveDeAcesso.Substring(30));
		}
	}
}
