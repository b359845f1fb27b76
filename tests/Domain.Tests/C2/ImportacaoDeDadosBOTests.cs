/*
 * Tests for importing semicolon-separated lines. Atualiza loads one item per line, and each item
 * can be read as a client/supplier, a payable or a receivable by field position. The Valida
 * methods add numbered errors, resolve clients, suppliers, agricultural years and existing titles,
 * and compare the sums with the summary line. Cria, Altera and the IdsAExcluir lists build on that
 * validation, and the Contabiliza methods then post entries, reusing ids of existing entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.Integracao;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C2.Fakes;

namespace Domain.Tests.C2
{
	public class ImportacaoDeDadosBOTests
	{
		/// <summary>
		/// Cnpj matches existing supplier 6 and Cpf matches existing client 5.
		/// </summary>
		const string Cnpj = "11222333000181", Cpf = "52998224725";
		readonly Mock<IRepositorio> repo = Repo().Contabil();

		public ImportacaoDeDadosBOTests()
		{
			// Only IBGE code 4104808 is registered, as municipality 77.
			repo.M(r => r.Municipios).Setup(m => m.ListaMunicipios()).Returns(new List<MunicipioBO> { new MunicipioBO { Id = 77, CodigoIBGE = "4104808" } });
			// Client 5 has client account 120. Supplier 6 has supplier account 210 and is set to
			// protest after 5 days.
			var existentes = new List<ClienteFornecedorBO>
			{
				new ClienteFornecedorBO { Id = 5, Juridica = false, Cpf = Cpf, CodigoIsoDoPais = "BRA", Nome = "JOSÉ", IdContaCliente = 120 },
				new ClienteFornecedorBO { Id = 6, Juridica = true, Cnpj = Cnpj, CodigoIsoDoPais = "BRA", Nome = "ACME", IdContaFornecedor = 210, IsProtestar = true, DiasProtesto = 5 }
			};
			repo.M(r => r.ClientesFornecedores).Setup(c => c.ListaClientesFornecedores()).Returns(existentes);
			// Single throws for any id not in the list.
			repo.M(r => r.ClientesFornecedores).Setup(c => c.Consulta(It.IsAny<int>())).Returns((int id) => existentes.Single(c => c.Id == id));
			repo.M(r => r.Empresas).Setup(e => e.ListaEmpresasPermitidas()).Returns(new List<EmpresaBO> { new EmpresaBO { Id = 1 } });
			repo.M(r => r.Moedas).Setup(m => m.ListaMoedas()).Returns(new List<MoedaBO> { new MoedaBO { Id = 1 } });
		}

		/// <summary>
		/// The import is for unit 4, with account 190 as counterpart and transaction date
		/// 2024-03-05. Line k becomes the item with Sequencia k.
		/// </summary>
		ImportacaoDeDadosBO Importacao(string sumario, params string[] linhas)
		{
			var importacao = new ImportacaoDeDadosBO { Repositorio = repo.Object, Id = 3 };
			importacao.Atualiza(new ImportacaoDeDadosDTO
			{
				Tipo = "ContasAPagar", IdUnidadeDeNegocio = 4, IdContaContabil = 190, DataDaTransacao = D(2024, 3, 5), Sumario = sumario,
				Itens = linhas.Select((l, i) => new ImportacaoDeDadosDTO.Item { Sequencia = i + 1, Dados = l }).ToList()
			});
			return importacao;
		}

		/// <summary>
		/// Errors print as "sequence:message". Summary-level errors have no sequence, so their
		/// prefix is empty.
		/// </summary>
		static string Erros(ImportacaoDeDadosBO importacao) => string.Join("|", importacao.Erros.Select(e => $"{e.SequenciaDoItem}:{e.DescricaoDoErro}"));

		/// <summary>
		/// Field layout: operation, name, trade name, legal-entity flag, then a CNPJ slot filled
		/// only when the flag is "1" and a CPF slot filled only when it is "0". The country, email,
		/// municipality code and collection form come further along.
		/// </summary>
		static string Clifor(string operacao, string juridica, string documento, string email = "a@b.com", string municipio = "4104808") =>
			$"{operacao};NOME;FANTASIA;{juridica};{(juridica == "1" ? documento : "")};{(juridica == "0" ? documento : "")};BRA;;{email};RUA;10;;CENTRO;85800000;;;;;;1;0;1;;{municipio};Boleto;;";

		[Fact]
		public void C2_35_carrega_o_lote_e_le_os_campos_de_cada_linha()
		{
			// The second line starts with "X" but is still read by position. The null line yields
			// null fields.
			var importacao = Importacao("1", Clifor("INCLUSAO", "1", Cnpj), "X;ALTERACAO;101;1", null);
			Assert.Equal((3, 3, "ContasAPagar"), (importacao.Itens.Count, importacao.Itens[0].IdImportacao, importacao.Tipo));
			var clifor = importacao.Itens[0].ClienteFornecedor;
			Assert.Equal(("INCLUSAO", "NOME", Cnpj, null, "BRA", "4104808", "Boleto"), (clifor.Operacao, clifor.Nome, clifor.Cnpj, clifor.Cpf, clifor.Pais, clifor.CodigoMunicipio, clifor.FormaDeCobranca));
			var conta = importacao.Itens[1].ContaAPagar;
			Assert.Equal(("ALTERACAO", "101", "1", null, true), (conta.Operacao, conta.IdOrigem, conta.IdEmpresa, conta.Cnpj, conta.IsAlteracao));
			Assert.Null(importacao.Itens[2].ContaAReceber.Operacao);
			importacao.AdicionaErro(new ImportacaoDeDadosBO.Erro(1, 2, "falha"));
			importacao.Id = 4;
			// Changing the import id also updates items and errors that already exist.
			Assert.Equal((4, 4), (importacao.Itens[0].IdImportacao, importacao.Erros[0].IdImportacao));
		}

		[Fact]
		public void C2_36_valida_clientes_fornecedores_e_identifica_municipio_e_cadastro()
		{
			var importacao = Importacao("", Clifor("INCLUSAO", "1", "11444777000161"), Clifor("ALTERACAO", "0", Cpf), Clifor("XPTO", "0", "123", "a@b,c@d.com", "123"), Clifor("INCLUSAO", "1", Cnpj, municipio: "4100000"));
			importacao.ValidaClientesFornecedores();

			// The comma-separated emails are checked one by one, and a@b fails.
			Assert.Equal("3:Operação [XPTO] desconhecida!|3:O CPF deve conter 11 dígitos.|3:O e-mail a@b é inválido.|3:O código do município deve conter 7 dígitos."
				+ "|4:Município 4100000 não cadastrado.|4:Cnpj/Cpf BRA - 11.222.333/0001-81 já cadastrado.", Erros(importacao));
			// A valid new line gets municipality 77 and stays Id 0.
			Assert.Equal((77, 0), (importacao.Itens[0].ClienteFornecedor.IdMunicipio, importacao.Itens[0].ClienteFornecedor.Id));
			Assert.Equal(5, importacao.Itens[1].ClienteFornecedor.Id);
			// Sequencia numbers the errors 1 to 6 in the order they were added.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, importacao.Erros.Select(e => e.Sequencia));
		}

		/// <summary>
		/// Field layout: "P", operation, id, company 1, CNPJ or CPF slot chosen by the document's
		/// length, country, issue and due dates, document NF+id, then principal, total and interest
		/// written in pt-BR format.
		/// </summary>
		static string Pagar(string operacao, int id, string principal = "100,00", string total = "105,00", string juros = "5,00", string documento = Cnpj) =>
			$"P;{operacao};{id};1;{(documento.Length == 14 ? documento : "")};{(documento.Length == 11 ? documento : "")};BRA;01/03/2024;01/04/2024;NF{id};1/1;1;;{principal};{total};{juros};Boleto;;;;";

		[Fact]
		public void C2_37_valida_contas_a_pagar_com_fornecedor_ano_titulo_existente_e_totais()
		{
			var existente = new ContaAPagarBO { Id = 40, IdOrigem = 102 };
			// The setup only answers for unit 4, origin Integracao and ids 101 to 104, the lowest
			// and highest in the file. Title 102 exists as payable 40.
			repo.M(r => r.ContasAPagar).Setup(c => c.ListaContasAPagarPorOrigem(4, "Integracao", 101, 104)).Returns(new List<ContaAPagarBO> { existente });
			var importacao = Importacao("4;400,00;420,00;15,00", Pagar("INCLUSAO", 101), Pagar("ALTERACAO", 102, documento: Cpf), Pagar("EXCLUSAO", 103, "100", "110", "5"), Pagar("INCLUSAO", 104, "1.000,00", "1.000,00", "0", "11444777000161"));

			importacao.ValidaContasAPagar();

			Assert.Equal("3:Valor total informado não confere com o calculado.|3:A conta a pagar com id 103 NÃO consta no sistema.|4:Cnpj BRA - 11.444.777/0001-61 não cadastrado."
				+ "|:Soma do valor principal diferente do declarado.|:Soma do valor total diferente do declarado.", Erros(importacao));
			var (nova, alterada) = (importacao.Itens[0].ContaAPagar, importacao.Itens[1].ContaAPagar);
			// The new title gets supplier 6 from the CNPJ and year 2024 from the date lookup.
			Assert.Equal((6, 2024, null), (nova.IdFornecedor, nova.IdAnoAgricola, nova.ContaAPagarBO));
			// The change resolves the CPF to 5 and attaches existing payable 40.
			Assert.Equal((5, existente), (alterada.IdFornecedor, alterada.ContaAPagarBO));

			// A non-numeric id is rejected.
			var semId = Importacao("", "P;INCLUSAO;ABC;1");
			semId.ValidaContasAPagar();
			Assert.Contains("1:O identificador (id) do título deve conter apenas números.", Erros(semId));
		}

		/// <summary>
		/// Field layout: principal 100, interest 5, fine 2, other additions 3, discounts 2. The
		/// expected total is 100+5+2+3-2 = 108.
		/// </summary>
		static string Receber(string operacao, int id, string total = "108,00", string documento = Cpf) =>
			$"R;{operacao};{id};1;;{documento};BRA;01/03/2024;01/04/2024;D{id};1/1;1;;100,00;5,00;2,00;3,00;2,00;{total};OBS";

		[Fact]
		public void C2_38_valida_contas_a_receber_com_cliente_ano_titulo_existente_e_totais()
		{
			var existente = new ContaAReceberBO { Id = 41, IdOrigem = 202, Repositorio = repo.Object };
			repo.M(r => r.ContasAReceber).Setup(c => c.ListaContasAReceberPorOrigem(4, "Integracao", 201, 203)).Returns(new List<ContaAReceberBO> { existente });
			// The summary declares a total of 324, but the lines sum to 108+108+100 = 316. The
			// other declared sums match.
			var importacao = Importacao("3;300,00;15,00;6,00;9,00;6,00;324,00", Receber("INCLUSAO", 201), Receber("ALTERACAO", 202), Receber("INCLUSAO", 203, "100,00", "00000000000"));

			importacao.ValidaContasAReceber();

			Assert.Equal("3:CPF inválido.|3:Valor total informado não confere com o calculado.|:Soma do valor total diferente do declarado.", Erros(importacao));
			Assert.Equal((5, 2024), (importacao.Itens[0].ContaAReceber.IdCliente, importacao.Itens[0].ContaAReceber.IdAnoAgricola));
			Assert.Same(existente, importacao.Itens[1].ContaAReceber.ContaAReceberBO);

			var semId = Importacao("", "R;INCLUSAO;ABC;1");
			semId.ValidaContasAReceber();
			Assert.Contains("1:O identificador (id) do título deve conter apenas números.", Erros(semId));
		}

		[Fact]
		public void C2_39_monta_clientes_fornecedores_a_incluir_alterar_e_excluir()
		{
			// Only the clients account parameter is set up, so creating fails on the missing
			// suppliers account.
			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_CLIENTES_MELMELIX")).Returns(new ContaContabilBO { Id = 120 });
			var importacao = Importacao("", Clifor("INCLUSAO", "1", "11444777000161"), Clifor("ALTERACAO", "0", Cpf), Clifor("EXCLUSAO", "1", Cnpj));
			importacao.ValidaClientesFornecedores();
			Assert.Equal("Conta contábil de fornecedores não parametrizada!", Assert.Throws<Exception>(() => importacao.CriaClientesFornecedores()).Message);

			repo.M(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_FORNECEDORES_MELMELIX")).Returns(new ContaContabilBO { Id = 210 });
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsBool("IS_PROTESTAR_VISIVEL")).Returns(true);
			repo.M(r => r.ParametrosDeSistema).Setup(p => p.ValorDeParametroAsInt("DIAS_PROTESTO")).Returns(3);
			// A new entry takes client account 120 and no supplier account. Protest settings come
			// from the parameters: visible, 3 days.
			var nova = Assert.Single(importacao.CriaClientesFornecedores());
			Assert.Equal(("11444777000161", true, 120, (int?)null, 77, true, 3), (nova.CnpjCpf, nova.Juridica, nova.IdContaCliente.Value, nova.IdContaFornecedor, nova.IdMunicipio, nova.IsProtestar, nova.DiasProtesto));
			var alterada = Assert.Single(importacao.AlteraClientesFornecedores());
			// The change copies name and trade name onto existing client 5.
			Assert.Equal((5, "NOME", "FANTASIA"), (alterada.Id, alterada.Nome, alterada.NomeFantasia));
			// Deleting by CNPJ resolves to existing id 6.
			Assert.Equal(new[] { 6 }, importacao.IdsDeClientesFornecedoresAExcluir);
		}

		ImportacaoDeDadosBO ContasAPagarValidadas()
		{
			// Title 102 maps to payable 40 and title 103 to payable 45.
			repo.M(r => r.ContasAPagar).Setup(c => c.ListaContasAPagarPorOrigem(4, "Integracao", 101, 103)).Returns(new List<ContaAPagarBO> { new ContaAPagarBO { Id = 40, IdOrigem = 102 }, new ContaAPagarBO { Id = 45, IdOrigem = 103 } });
			var importacao = Importacao("3;300,00;315,00;15,00", Pagar("INCLUSAO", 101), Pagar("ALTERACAO", 102, juros: "0,00", total: "100,00"), Pagar("EXCLUSAO", 103));
			importacao.ValidaContasAPagar();
			return importacao;
		}

		[Fact]
		public void C2_40_monta_contas_a_pagar_a_incluir_alterar_e_excluir()
		{
			var importacao = ContasAPagarValidadas();
			var nova = Assert.Single(importacao.CriaContaAPagar());
			// Value is the line total 105 and provisioned interest is 5. The issue date is the
			// import's transaction date, 2024-03-05, not the date on the line.
			Assert.Equal(("Integracao", 101, 6, 105m, 5m, D(2024, 4, 1), D(2024, 3, 5), 4), (nova.Origem, nova.IdOrigem.Value, nova.IdFornecedor, nova.Valor, nova.ValorDosJurosProvisionados, nova.DataVencimento, nova.DataEmissao.Value, nova.IdUnidadeDeNegocio.Value));
			var alterada = Assert.Single(importacao.AlteraContasAPagar());
			// The change sets 40 to value 100 with interest 0.
			Assert.Equal((40, 100m, 0m), (alterada.Id, alterada.Valor, alterada.ValorDosJurosProvisionados));
			// Deleting title 103 resolves to payable 45.
			Assert.Equal(new[] { 45 }, importacao.IdsDeContasAPagarAExcluir);
		}

		[Fact]
		public void C2_41_monta_contas_a_receber_com_protesto_do_cliente()
		{
			repo.M(r => r.ContasAReceber).Setup(c => c.ListaContasAReceberPorOrigem(4, "Integracao", 201, 203)).Returns(new List<ContaAReceberBO> { new ContaAReceberBO { Id = 41, IdOrigem = 202 }, new ContaAReceberBO { Id = 43, IdOrigem = 203 } });
			// Replace moves the document from the CPF slot into the CNPJ slot.
			var importacao = Importacao("3;300,00;15,00;6,00;9,00;6,00;324,00", Receber("INCLUSAO", 201, documento: "11444777000161").Replace(";;11444777000161;", ";11444777000161;;"), Receber("ALTERACAO", 202), Receber("EXCLUSAO", 203));
			// The mock returns the same list on every call, so adding to it makes client 7 visible
			// to validation.
			repo.M(r => r.ClientesFornecedores).Object.ListaClientesFornecedores().Add(new ClienteFornecedorBO { Id = 7, Juridica = true, Cnpj = "11444777000161", CodigoIsoDoPais = "BRA", IsProtestar = true, DiasProtesto = 10 });
			repo.M(r => r.ClientesFornecedores).Setup(c => c.Consulta(7)).Returns(new ClienteFornecedorBO { Id = 7, IsProtestar = true, DiasProtesto = 10 });
			importacao.ValidaContasAReceber();

			var nova = Assert.Single(importacao.CriaContaAReceber());
			// Protest settings come from client 7: yes, 10 days.
			Assert.Equal((7, 100m, 5m, 2m, 3m, 2m, true, 10, "Integracao"), (nova.IdCliente, nova.ValorPrincipal, nova.ValorDosJurosAReceber, nova.ValorDaMultaAReceber, nova.ValorDeOutrosAcrescimosAReceber, nova.ValorDosDescontosAAplicar, nova.IsProtestar, nova.DiasProtesto, nova.Origem));
			Assert.Equal(41, Assert.Single(importacao.AlteraContasAReceber()).Id);
			Assert.Equal(new[] { 43 }, importacao.IdsDeContasAReceberAExcluir);
		}

		[Fact]
		public void C2_42_contabiliza_principal_e_provisao_de_juros_das_contas_a_pagar()
		{
			var importacao = ContasAPagarValidadas();
			var contas = importacao.CriaContaAPagar().Concat(importacao.AlteraContasAPagar()).ToList();
			// Stands in for the id the new payable gets once stored.
			contas[0].Id = 50;
			// Payable 40 already has principal entry 9.
			repo.M(r => r.LancamentosContabeis).Setup(l => l.Lista("ContasAPagar", It.IsAny<IEnumerable<int>>())).Returns(new List<LancamentoContabilBO> { new LancamentoContabilBO { Id = 9, IdOrigem = 40 } });

			var lancamentos = PtBrResultado(() => importacao.ContabilizaContasAPagar());

			// Principal is the total less interest: 105-5 = 100. Debit goes to 190 and credit to
			// supplier 6's account 210. Changed payable 40 reuses entry 9 and, with zero interest,
			// gets no provision.
			Assert.Equal(new[] { ("ContasAPagar", 0, "D190/=100.00 C210/=100.00"), ("ProvisaoDeJuros", 0, "D190/=5.00 C210/=5.00"), ("ContasAPagar", 9, "D190/=100.00 C210/=100.00") },
				lancamentos.Select(l => (l.Origem, l.Id, l.Partidas())));
			Assert.Equal("CONTA A PAGAR A ACME DOC.NF101 VENCIMENTO 01/04/2024", lancamentos[0].Historico);
			// Interest-provision entries are deleted for the new title 50 and the changed 40, in
			// that order.
			repo.M(r => r.LancamentosContabeis).Verify(l => l.Exclui("ProvisaoDeJuros", It.Is<IEnumerable<int>>(ids => ids.SequenceEqual(new[] { 50, 40 }))));
		}

		[Fact]
		public void C2_43_contabiliza_o_principal_das_contas_a_receber()
		{
			// Title 202 maps to receivable 41.
			repo.M(r => r.ContasAReceber).Setup(c => c.ListaContasAReceberPorOrigem(4, "Integracao", 201, 202)).Returns(new List<ContaAReceberBO> { new ContaAReceberBO { Id = 41, IdOrigem = 202 } });
			var importacao = Importacao("2;200,00;10,00;4,00;6,00;4,00;216,00", Receber("INCLUSAO", 201), Receber("ALTERACAO", 202));
			importacao.ValidaContasAReceber();
			importacao.CriaContaAReceber();
			importacao.AlteraContasAReceber();
			repo.M(r => r.LancamentosContabeis).Setup(l => l.Lista("ContasAReceber", It.IsAny<IEnumerable<int>>())).Returns(new List<LancamentoContabilBO> { new LancamentoContabilBO { Id = 8, IdOrigem = 41 } });

			var lancamentos = PtBrResultado(() => importacao.ContabilizaContasAReceber());

			// Client 5's account 120 is debited and 190 credited for the principal 100. Receivable
			// 41 reuses entry 8.
			Assert.Equal(new[] { (0, "D120/=100.00 C190/=100.00"), (8, "D120/=100.00 C190/=100.00") }, lancamentos.Select(l => (l.Id, l.Partidas())));
			Assert.Equal("CONTA A RECEBER DE JOSÉ DOC.D201 VENCIMENTO 01/04/2024", lancamentos[0].Historico);
		}

		/// <summary>
		/// Runs the call under pt-BR and hands back its result, so the dates in the histories read
		/// dd/MM/yyyy.
		/// </summary>
		static T PtBrResultado<T>(Func<T> f) { T r = default; PtBr(() => r = f()); return r; }
	}
}
