/*
 * Tests AutorizacaoDePagamentoBO in several parts: rebuilding items by Id, authorizing and
 * revoking, and sorting the payables by payment form and by whether the payee's bank matches the
 * paying account's bank. It also tests loading payables and suppliers, and writing the bank
 * remittance file. Repo(idBancoDaConta) chooses the bank of paying account 9 and registers
 * suppliers with and without bank accounts or Pix keys. It also registers one payable per payment
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using Item = Domain.Financeiro.AutorizacaoDePagamentoBO.Item;

namespace Domain.Tests.C5
{
	public class AutorizacaoDePagamentoBOTests
	{
		/// <summary>
		/// The two barcodes differ only in their first three digits, which the test at
		/// CodigoDoBancoRecebedor expects as the payee bank code: 001 and 341.
		/// </summary>
		const string BoletoBB = "00191790010104351004791020150008291070026000";
		const string BoletoItau = "34191790010104351004791020150008291070026000";

		/// <summary>
		/// The default bank 1 is code 341. Bank 4 has a name but is used to reach the
		/// unsupported-bank error.
		/// </summary>
		static Mock<IRepositorio> Repo(int idBancoDaConta = 1)
		{
			var repo = Fakes.Repo();
			var bancos = repo.Sub(r => r.Bancos);
			bancos.Setup(b => b.Consulta(1)).Returns(new BancoBO { Codigo = "341", Nome = "BANCO ITAU SA" });
			bancos.Setup(b => b.Consulta(2)).Returns(new BancoBO { Codigo = "001", Nome = "BANCO DO BRASIL" });
			bancos.Setup(b => b.Consulta(3)).Returns(new BancoBO { Codigo = "237", Nome = "BRADESCO" });
			bancos.Setup(b => b.Consulta(4)).Returns(new BancoBO { Codigo = "104", Nome = "CAIXA" });
			repo.Sub(r => r.ContasCorrentes).Setup(c => c.ConsultaConta(9)).Returns(new ContaCorrenteBO { IdBanco = idBancoDaConta, IdEmpresa = 2, CodigoAgencia = "1234", Numero = "56789-0", CodigoDoConvenioDePagamentos = "777" });
			var empresa = new EmpresaBO { Natureza = "JURIDICA", CnpjCpf = "12.345.678/0001-90", RazaoSocial = "FAZENDA BOA VISTA LTDA" };
			empresa.AdicionaEndereco(new EmpresaBO.Endereco { IsSede = true, Logradouro = "RUA A", Numero = "100", Complemento = "", Cep = "78890-000", IdMunicipio = 5 });
			repo.Sub(r => r.Empresas).Setup(e => e.ConsultaEmpresa(2)).Returns(empresa);
			repo.Sub(r => r.Municipios).Setup(m => m.ConsultaMunicipio(5)).Returns(new MunicipioBO { Nome = "SORRISO", IdEstado = 51 });
			repo.Sub(r => r.UnidadesDaFederacao).Setup(u => u.ConsultaUnidade(51)).Returns(new UnidadeDaFederacaoBO { Sigla = "MT" });
			// A null idBanco means the supplier has no bank account. A Pix key is attached only
			// when chavePix is given.
			ClienteFornecedorBO Fornecedor(int id, int? idBanco, string chavePix = null)
			{
				var fornecedor = new ClienteFornecedorBO { Id = id, Nome = "FORNECEDOR " + id, Juridica = true, Cnpj = "98765432000110", DadosPix = chavePix == null ? null : new ClienteFornecedorBO.DadosPixBO { Chave = chavePix } };
				if (idBanco != null) fornecedor.ContasCorrentes.Add(new ClienteFornecedorBO.ContaCorrente { IdBanco = idBanco.Value, Numero = "111-1", Repositorio = repo.Object });
				return fornecedor;
			}
			var fornecedores = repo.Sub(r => r.ClientesFornecedores);
			fornecedores.Setup(c => c.Consulta(8)).Returns(Fornecedor(8, 2));
			fornecedores.Setup(c => c.Consulta(9)).Returns(Fornecedor(9, null, "pix@fornecedor.com"));
			fornecedores.Setup(c => c.Consulta(10)).Returns(Fornecedor(10, 2));
			var contas = repo.Sub(r => r.ContasAPagar);
			ContaAPagarBO Conta(int id, string forma, int fornecedor, string barras = null) => new ContaAPagarBO { Id = id, FormaDeCobranca = forma, IdFornecedor = fornecedor, CodigoDeBarras = barras, DataVencimento = Fakes.D(2024, 8, 10) };
			foreach (var conta in new[] { Conta(30, "Boleto", 8, BoletoBB), Conta(35, "Boleto instr. cart.", 8, BoletoItau), Conta(31, "Depósito", 8), Conta(32, "Pix", 9), Conta(33, "Pix", 10), Conta(34, "Cheque", 8) })
				contas.Setup(c => c.Consulta(conta.Id)).Returns(conta);
			return repo;
		}

		/// <summary>
		/// Each item is authorized at id × 10, so the six payables in the classification test sum
		/// to 195 × 10 = 1950.
		/// </summary>
		static AutorizacaoDePagamentoBO Autorizacao(Mock<IRepositorio> repo, params int[] contas)
		{
			var autorizacao = new AutorizacaoDePagamentoBO { Id = 7, IdContaCorrente = 9, DataDeReferencia = Fakes.D(2024, 8, 9), Repositorio = repo.Object };
			autorizacao.AdicionaItens(contas.Select(c => new Item { IdContaAPagar = c, ValorAutorizado = c * 10m }));
			return autorizacao;
		}

		/// <summary>
		/// The item with Id 1 is kept as the same instance with its new value. Items 2, 33 and 34
		/// are dropped and payable 32 is added. ValorAutorizado is the sum of the items, 300 + 20 =
		/// 320, and every item takes IdAutorizacao 7.
		/// </summary>
		[Fact]
		public void C5_66_Atualiza_recria_os_itens_reaproveitando_pelo_Id()
		{
			var autorizacao = new AutorizacaoDePagamentoBO { Id = 7 };
			var existente = new Item { Id = 1, IdContaAPagar = 30, ValorAutorizado = 1m };
			autorizacao.AdicionaItens(new[] { existente, new Item { Id = 2, IdContaAPagar = 31 }, new Item { IdContaAPagar = 33 }, new Item { IdContaAPagar = 34 } });

			autorizacao.Atualiza(new AutorizacaoDePagamentoDTO { DataDeReferencia = Fakes.D(2024, 8, 9), IdContaCorrente = 9, PagamentoAutorizado = true, Itens = new List<AutorizacaoDePagamentoDTO.Item> {
				new AutorizacaoDePagamentoDTO.Item { Id = 1, IdContaAPagar = 30, ValorAutorizado = 300m }, new AutorizacaoDePagamentoDTO.Item { IdContaAPagar = 32, ValorAutorizado = 20m } } });

			Assert.Equal((9, true, 320m), (autorizacao.IdContaCorrente, autorizacao.PagamentoAutorizado, autorizacao.ValorAutorizado));
			Assert.Same(existente, autorizacao.Itens[0]);
			Assert.Equal(new[] { 30, 32 }, autorizacao.IdsContasAPagar);
			Assert.All(autorizacao.Itens, i => Assert.Equal(7, i.IdAutorizacao));
			autorizacao.RemoveItem(existente);
			Assert.Equal(32, autorizacao.Itens.Single().IdContaAPagar);
		}

		[Fact]
		public void C5_67_autoriza_e_revoga_o_pagamento()
		{
			var autorizacao = new AutorizacaoDePagamentoBO();
			// Revoking while not authorized throws, and so does authorizing twice.
			Assert.Equal("O pagamento não está autorizado!", Assert.Throws<Exception>(() => autorizacao.RevogaAutorizacaoDePagamento()).Message);
			autorizacao.AutorizaPagamento();
			Assert.True(autorizacao.PagamentoAutorizado);
			Assert.Equal("Pagamento já autorizado!", Assert.Throws<Exception>(() => autorizacao.AutorizaPagamento()).Message);
			autorizacao.RevogaAutorizacaoDePagamento();
			Assert.False(autorizacao.PagamentoAutorizado);
		}

		[Fact]
		public void C5_68_classifica_os_titulos_pela_forma_de_pagamento_e_banco()
		{
			var repo = Repo();
			var autorizacao = Autorizacao(repo, 30, 35, 31, 32, 33, 34);
			int[] Ids(List<Item> itens) => itens.Select(i => i.IdContaAPagar).ToArray();

			// Both boleto forms count as cobrança. Payable 35 is own-bank because its barcode
			// starts with 341, the paying account's bank. Deposit 31 goes to supplier 8's account
			// at bank 001, so it counts as another bank. The Pix items split by whether the
			// supplier has a key. The cheque (34) falls in none of these lists and has no bank
			// code.
			Assert.Equal(new[] { 30, 35 }, Ids(autorizacao.TitulosEmCobranca));
			Assert.Equal(new[] { 35 }, Ids(autorizacao.TitulosEmCobrancaNoProprioBanco));
			Assert.Equal(new[] { 30 }, Ids(autorizacao.TitulosEmCobrancaEmOutrosBancos));
			Assert.Equal(new[] { 31 }, Ids(autorizacao.DepositosEmContaCorrenteDeOutrosBancos));
			Assert.Empty(autorizacao.DepositosEmContaCorrenteDoProprioBanco);
			Assert.Equal(new[] { 32 }, Ids(autorizacao.TransferenciasPixComChave));
			Assert.Equal(new[] { 33 }, Ids(autorizacao.TransferenciasPixSemChave));
			Assert.Equal(new[] { "001", "341", "001", null }, new[] { 30, 35, 31, 34 }.Select(id => autorizacao.Itens.First(i => i.IdContaAPagar == id).CodigoDoBancoRecebedor));
			Assert.Equal(1950m, autorizacao.ValorAutorizado);

			var contas = repo.Sub(r => r.ContasAPagar);
			// Two payables both belong to supplier 8, and the supplier lookup is only set up for
			// the sequence [8]. Fornecedores must therefore pass each supplier id once.
			contas.Setup(c => c.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<ContaAPagarBO> { new ContaAPagarBO { IdFornecedor = 8 }, new ContaAPagarBO { IdFornecedor = 8 } });
			repo.Sub(r => r.ClientesFornecedores).Setup(c => c.ListaClientesFornecedores(new[] { 8 })).Returns(new List<ClienteFornecedorBO> { new ClienteFornecedorBO { Id = 8 } });
			var duas = Autorizacao(repo, 30, 35);
			Assert.Equal(8, duas.Fornecedores.Single().Id);
			Assert.All(duas.ContasAPagar, c => Assert.Same(repo.Object, c.Repositorio));
			// Three ids are requested but Lista returns two payables, which must raise the
			// not-found error.
			Assert.Equal("Uma ou mais contas a pagar a autorização 7 não foram encontradas!", Assert.Throws<Exception>(() => Autorizacao(repo, 30, 35, 31).ContasAPagar).Message);
		}

		/// <summary>
		/// Each line is 240 characters and starts with the paying bank's code. The character at
		/// index 7 is "0" on the first line and "9" on the last. Segment J lines carry the 44-digit
		/// barcode from index 17. The trailer's lot count at index 17 is 2 when one boleto is
		/// own-bank and the other is not (341 or 001), and 1 when both are other-bank (237).
		/// </summary>
		[Theory]
		[InlineData(1, "341", "000002")]
		[InlineData(2, "001", "000002")]
		[InlineData(3, "237", "000001")]
		public void C5_69_GeraArquivoDeRemessa_no_layout_do_banco(int idBanco, string codigo, string lotes)
		{
			var arquivo = Autorizacao(Repo(idBanco), 30, 35).GeraArquivoDeRemessa();

			var linhas = arquivo.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.All(linhas, l => Assert.Equal(240, l.Length));
			Assert.All(linhas, l => Assert.StartsWith(codigo, l));
			Assert.Equal("0", linhas.First().Substring(7, 1));
			Assert.Equal("9", linhas.Last().Substring(7, 1));
			Assert.Contains(linhas, l => l.Substring(13, 1) == "J" && l.Substring(17, 44) == BoletoBB);
			Assert.Contains(linhas, l => l.Substring(13, 1) == "J" && l.Substring(17, 44) == BoletoItau);
			Assert.Equal(lotes, linhas.Last().Substring(17, 6));
		}

		[Fact]
		public void C5_69_banco_sem_suporte()
		{
			var erro = Assert.Throws<Exception>(() => Autorizacao(Repo(4), 30).GeraArquivoDeRemessa());
			Assert.Equal("Ainda não há suporte a geração de arquivos de pagamentos para o banco CAIXA!", erro.Message);
		}
	}
}
