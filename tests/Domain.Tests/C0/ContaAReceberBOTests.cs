/*
 * Exercises the receivable-title BO: its derived amounts and balance, applying receipts, changing
 * due and cash-flow dates, delete checks, posting a receipt against the title's accounting
 * provision, and issuing bank slips. Most tests start from the title built by Titulo, whose due
 * date lies ten days ahead so a slip is not refused as overdue. Repository answers are set up per
 * test, and Fakes.RepoContabil supplies the setup under which a posting is accepted.
 */
using System;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.Vendas;
using DataTransfer.DTO;
using Xunit;

namespace Domain.Tests.C0
{
	public class ContaAReceberBOTests
	{
		/// <summary>
		/// Title 50 of customer 5, issued 10 Jan 2024: principal 1000, interest 30, fine 20 and 50
		/// of discount still to apply.
		/// </summary>
		static ContaAReceberBO Titulo() => new ContaAReceberBO { Id = 50, IdCliente = 5, IdEmpresa = 1, Tipo = "Titulo", NumeroDocumento = "NF 10", NumeroParcela = "2/3",
			DataEmissao = new DateTime(2024, 1, 10), DataVencimento = DateTime.Today.AddDays(10), DataFluxoDeCaixa = DateTime.Today.AddDays(10),
			ValorPrincipal = 1000m, ValorDosJurosAReceber = 30m, ValorDaMultaAReceber = 20m, ValorDosDescontosAAplicar = 50m };

		[Fact]
		public void C0_05_calcula_valores_e_saldo_no_bo_e_na_entidade()
		{
			var bo = Titulo();
			bo.ValorPrincipalRecebido = 400m;
			bo.ValorDaVariacaoCambial = 10m;
			// Valor 1010 is 1000 + 30 + 20 - 50 plus 10 of exchange variation; the balance 610 is
			// 1010 less the 400 received, and 600 of principal is still due.
			Assert.Equal(new[] { 1010m, 400m, 600m, 610m, 1000m }, new[] { bo.Valor, bo.ValorRecebido, bo.ValorPrincipalAReceber, bo.SaldoAReceber, bo.ValorParaRecebimento });

			var entity = new entity.ContaAReceber { ValorPrincipal = 1000m, ValorDosJurosAReceber = 30m, ValorDaMultaAReceber = 20m, ValorDosDescontosAAplicar = 50m,
				ValorDaVariacaoCambial = 10m, ValorPrincipalRecebido = 400m, ValorDosDescontosAplicados = 5m };
			// On the entity, the 5 of discounts already applied lowers Valor to 1005 and
			// ValorRecebido to 395, so the balance stays 1005 - 395 = 610.
			Assert.Equal(new[] { 1005m, 395m, 610m }, new[] { entity.Valor, entity.ValorRecebido, entity.SaldoAReceber });
			var copia = new ContaAReceberBO();
			copia.Atualiza(entity);
			// Loading the BO from that entity gives the same Valor and balance, with principal due
			// 1000 - 400 = 600.
			Assert.Equal(new[] { 1005m, 600m, 610m }, new[] { copia.Valor, copia.ValorPrincipalAReceber, copia.SaldoAReceber });

			var parcial = new entity.ContaAReceber { ValorPrincipal = 10000m, ValorDaVariacaoCambial = 220m, ValorPrincipalRecebido = 4000m, ValorDaVariacaoCambialRecebida = 40m, DataDoUltimoRecebimento = new DateTime(2024, 2, 1) };
			var recebida = new ContaAReceberBO();
			recebida.Atualiza(parcial);
			// Partial receipt with exchange variation: 10000 + 220 less 4000 + 40 received leaves
			// 6180 on both entity and BO.
			Assert.Equal(new[] { 6180m, 4000m, 40m, 4040m, 6180m }, new[] { parcial.SaldoAReceber, recebida.ValorPrincipalRecebido, recebida.ValorDaVariacaoCambialRecebida, recebida.ValorRecebido, recebida.SaldoAReceber });
			Assert.Equal(new DateTime(2024, 2, 1), recebida.DataDoUltimoRecebimento);
		}

		[Fact]
		public void C0_06_recebimento_aumenta_recebidos_e_reduz_pendencias()
		{
			var bo = Titulo();
			bo.Atualiza(new RecebimentoDeTituloBO { ValorPrincipal = 600m, ValorDosJuros = 40m, ValorDaMulta = 5m, ValorDosDescontos = 10m, DataRecebimento = new DateTime(2024, 2, 1) });
			// The 40 of interest exceeds the 30 due and leaves 0, the fine drops to 20 - 5 = 15
			// and the discounts to 50 - 10 = 40; received is 600 + 40 + 5 - 10 = 635, and the
			// balance is 400 + 15 - 40 = 375.
			Assert.Equal(new[] { 0m, 15m, 40m, 600m, 635m, 400m + 15m - 40m }, new[] { bo.ValorDosJurosAReceber, bo.ValorDaMultaAReceber, bo.ValorDosDescontosAAplicar, bo.ValorPrincipalRecebido, bo.ValorRecebido, bo.SaldoAReceber });
			Assert.Equal(new DateTime(2024, 2, 1), bo.DataDoUltimoRecebimento);
			// Baixa adds the further 400 to principal received, for 1000 in total, and moves the
			// last receipt date.
			bo.Baixa(new RecebimentoDeTituloBO { ValorPrincipal = 400m, DataRecebimento = new DateTime(2024, 3, 1) });
			Assert.Equal(1000m, bo.ValorPrincipalRecebido);
			Assert.Equal(new DateTime(2024, 3, 1), bo.DataDoUltimoRecebimento);
		}

		[Fact]
		public void C0_07_altera_vencimento_e_fluxo_de_caixa()
		{
			var bo = Titulo();
			bo.AlteraDataDeVencimento(new DateTime(2024, 5, 1), 7m, 3m);
			// Both dates move together; the second argument adds 7 to the fine (27) and the third
			// adds 3 to interest (33).
			Assert.Equal(new object[] { new DateTime(2024, 5, 1), new DateTime(2024, 5, 1), 27m, 33m }, new object[] { bo.DataVencimento, bo.DataFluxoDeCaixa, bo.ValorDaMultaAReceber, bo.ValorDosJurosAReceber });
			bo.AlteraDataDoFluxoDeCaixa(new DateTime(2024, 5, 3));
			// Moving the due date to 2 May keeps the separately set cash-flow date of 3 May, while
			// the later move to 1 June carries the cash-flow date with it.
			bo.AlteraDataDeVencimento(new AlteracaoDeVencimentoDTO { DataVencimentOriginal = new DateTime(2024, 5, 1), DataVencimentoProposta = new DateTime(2024, 5, 2) });
			Assert.Equal(new DateTime(2024, 5, 2), bo.DataVencimento);
			Assert.Equal(new DateTime(2024, 5, 3), bo.DataFluxoDeCaixa);
			bo.AlteraDataDeVencimento(new AlteracaoDeVencimentoDTO { DataVencimentOriginal = new DateTime(2024, 5, 2), DataVencimentoProposta = new DateTime(2024, 6, 1) });
			Assert.Equal(new DateTime(2024, 6, 1), bo.DataFluxoDeCaixa);
		}

		[Fact]
		public void C0_07_recusa_datas_invalidas()
		{
			var bo = Titulo();
			// Dates before the 10 Jan issue date are refused, as is a DTO whose original due date
			// differs from the title's current one.
			Assert.Equal("Vencimento inferior à data de emissão!", Assert.Throws<Exception>(() => bo.AlteraDataDeVencimento(new DateTime(2024, 1, 9), 0m, 0m)).Message);
			Assert.Equal("Data do fluxo de caixa inferior à data de emissão!", Assert.Throws<Exception>(() => bo.AlteraDataDoFluxoDeCaixa(new DateTime(2024, 1, 9))).Message);
			Assert.Equal("A data de vencimento original não confere!", Assert.Throws<Exception>(() => bo.AlteraDataDeVencimento(new AlteracaoDeVencimentoDTO { DataVencimentOriginal = new DateTime(2020, 1, 1) })).Message);
		}

		[Fact]
		public void C0_08_valida_exclusao()
		{
			// A title with nothing received, no invoice and no origin can be deleted; each case
			// below blocks deletion with its own message naming title 50.
			Titulo().ValidaParaExclusao();
			var recebido = Titulo();
			recebido.ValorPrincipalRecebido = 1m;
			Assert.Equal("O título 50 já foi recebido!", Assert.Throws<Exception>(() => recebido.ValidaParaExclusao()).Message);
			var faturado = Titulo();
			faturado.IdFatura = 3;
			Assert.Equal("O título 50 deve ser excluído através da respectiva fatura!", Assert.Throws<Exception>(() => faturado.ValidaParaExclusao()).Message);
			var nf = Titulo();
			nf.Origem = "NF Saída";
			Assert.Equal("O título 50 deve ser excluído através da respectiva nota fiscal-fatura!", Assert.Throws<Exception>(() => nf.ValidaParaExclusao()).Message);
		}

		[Fact]
		public void C0_09_contabiliza_baixa_pro_rata_da_provisao()
		{
			var repo = Fakes.RepoContabil();
			// Provision of the title: debit account 10 for customer 5, credit account 20 for
			// business unit 7, in year 4.
			var provisao = new LancamentoContabilBO { Valor = 1000m, IdAnoAgricola = 4, Historico = "PROV" };
			provisao.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 10, IdClienteFornecedor = 5, ValorDebito = 1000m });
			provisao.AdicionaPartida(new LancamentoContabilBO.Partida { IdContaContabil = 20, ValorCredito = 1000m, IdUnidadeDeNegocios = 7 });
			repo.Setup(r => r.LancamentosContabeis.Consulta("ContasAReceber", 50)).Returns(provisao);
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES")).Returns(new ContaContabilBO { Id = 30 });
			repo.Setup(r => r.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS")).Returns(new ContaContabilBO { Id = 40, GrupoDoDRE = "DESPESAS" });
			// Bracketed placeholders are filled from the title; the expected history shows the
			// braces dropped, the parcel prefixed PARC. and the due date prefixed VENC.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametro("HISTORICO_COMPENSACOES_CLIENTES")).Returns("REC {[NomeDoCliente]} [NumeroDocumento][NumeroParcela] [DataVencimento]");
			repo.Setup(r => r.ClientesFornecedores.Consulta(5)).Returns(new ClienteFornecedorBO { Nome = "ACME" });
			var bo = Titulo().Com(repo);
			bo.DataVencimento = new DateTime(2024, 4, 30);

			LancamentoContabilBO l = null;
			// Runs under pt-BR so the due date in the history prints as 30/04/2024.
			Fakes.EmPtBr(() => l = bo.ContabilizaBaixa(new RecebimentoDeTituloBO { Id = 9, ValorPrincipal = 400m, ValorRecebido = 380m, ValorDosDescontos = 20m, DataRecebimento = new DateTime(2024, 4, 2) }));

			Assert.Equal("REC ACME NF 10 PARC.2/3 VENC.30/04/2024", l.Historico);
			// Origin and Id name the receipt 9, while the value is the 400 of principal and the
			// year 4 comes with the provision.
			Assert.Equal(new object[] { "RecebimentoDeTitulo", 9, (decimal?)400m, 4 }, new object[] { l.Origem, l.IdOrigem, l.Valor, l.IdAnoAgricola });
			// Each entry reads as debit or credit, account, amount, then customer or unit: account
			// 10 is credited with the 400 for customer 5, the 380 received is debited to advances
			// account 30, and the 20 discount is debited to account 40 with unit 7, matching the
			// provision's credit.
			Assert.Equal(new[] { "C10:400:5", "D30:380:5", "D40:20:7" }, Array.ConvertAll(l.Partidas.ToArray(), p => (p.ValorDebito.HasValue ? "D" : "C") + p.IdContaContabil + ":" + (p.ValorDebito ?? p.ValorCredito) + ":" + (p.IdClienteFornecedor ?? p.IdUnidadeDeNegocios)));
		}

		[Fact]
		public void C0_09_sem_provisao_ou_conta_de_adiantamento()
		{
			var repo = Fakes.RepoContabil();
			var bo = Titulo().Com(repo);
			Assert.Equal("Provisão contábil do título 50 não encontrada!", Assert.Throws<Exception>(() => bo.ContabilizaBaixa(new RecebimentoDeTituloBO())).Message);
			repo.Setup(r => r.LancamentosContabeis.Consulta("ContasAReceber", 50)).Returns(new LancamentoContabilBO());
			// A provision is found but the advances account parameter has no setup, so that lookup
			// comes back null and the posting is refused.
			Assert.StartsWith("A conta contábil de adiantamentos de clientes não foi encontrada.", Assert.Throws<Exception>(() => Titulo().Com(repo).ContabilizaBaixa(new RecebimentoDeTituloBO())).Message);
		}

		[Fact]
		public void C0_10_gera_boleto_e_avanca_o_nosso_numero()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametro("BOLETOS_TIPO_DE_DOCUMENTO")).Returns("DM");
			repo.Setup(r => r.ClientesFornecedores.Consulta(5)).Returns(new ClienteFornecedorBO { Nome = "ACME", Cnpj = "12345678000190", Cep = "85800000", IdMunicipio = 3, Logradouro = "Rua A", Numero = "10" });
			repo.Setup(r => r.Municipios.ConsultaMunicipio(3)).Returns(new MunicipioBO { Nome = "Cascavel", IdEstado = 41 });
			repo.Setup(r => r.UnidadesDaFederacao.ConsultaUnidade(41)).Returns(new UnidadeDaFederacaoBO { Sigla = "PR" });
			repo.Setup(r => r.Bancos.Consulta(1)).Returns(new BancoBO { Codigo = "341" });
			var conta = new ContaCorrenteBO { Id = 2, IdBanco = 1, ProximoNossoNumero = "00099" }.Com(repo);
			var bo = Titulo().Com(repo);

			var boleto = bo.GeraBoletoBancario(conta);

			// The slip takes the account's current number 00099 and leaves 00100, width kept. The
			// document number joins document and parcel, and CNPJ and CEP are printed with their
			// punctuation.
			Assert.Equal(new object[] { "00099", "00100", "NF 10/2/3", 1000m, "12.345.678/0001-90", "85800-000", "PR", "341", "DM" },
				new object[] { boleto.NossoNumero, conta.ProximoNossoNumero, boleto.NumeroDocumento, boleto.Valor, boleto.CNPJDoSacado, boleto.CepDoSacado, boleto.SiglaDoEstadoDoSacado, boleto.CodigoDoBanco, boleto.TipoDeDocumento });
			// With the numbering criterion parameter at 1 the document number becomes the title
			// Id; without the setup the call answered its type's default.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsInt("CRITERIO_NUMERO_DOCUMENTO_BOLETOS")).Returns(1);
			Assert.Equal("50", bo.GeraBoletoBancario(conta).NumeroDocumento);
		}

		[Fact]
		public void C0_10_recusa_previsao_liquidado_ou_vencido()
		{
			var previsao = Titulo();
			previsao.Tipo = "Previsao";
			Assert.Equal("Não é possível emitir boletos para previsões!", Assert.Throws<Exception>(() => previsao.GeraBoletoBancario(null)).Message);
			var liquidado = Titulo();
			liquidado.ValorPrincipalRecebido = 1000m;
			liquidado.ValorDosDescontosAAplicar = 60m;
			// With 60 of discounts the balance is 1000 + 30 + 20 - 60 - 1000 = -10.
			Assert.Equal("Não é possível emitir boletos para títulos já liquidadas!", Assert.Throws<Exception>(() => liquidado.GeraBoletoBancario(null)).Message);
			var vencido = Titulo();
			vencido.DataVencimento = DateTime.Today.AddDays(-1);
			Assert.Equal("Não é possível emitir boletos para títulos vencidos!", Assert.Throws<Exception>(() => vencido.GeraBoletoBancario(null)).Message);
		}
	}
}
