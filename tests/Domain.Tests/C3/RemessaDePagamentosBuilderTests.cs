/*
 * Builds a mocked company, suppliers, bank account and payment authorization, and feeds them to
 * RemessaDePagamentosBuilder.BuildRemessa. The builder groups the authorized payables into
 * deposit, TED, Pix and boleto lots, each with its own header and trailer. Cenario, Remessa and
 * the barcode constants are internal, so the serializer tests reuse the same four-payable remessa.
 * The tests cover lot assignment by supplier bank, splitting of formatted numbers, record counts
 * and the messages for rejected input.
 */
using System;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class RemessaDePagamentosBuilderTests
	{
		// Conta pagadora no banco idBanco (1 = BB 001, 2 = Bradesco 237, 3 = banco 999 sem suporte); fornecedor 9 com conta no BB, 8 com conta no Bradesco.
		internal static (Mock<IRepositorio> repo, ContaCorrenteBO conta, AutorizacaoDePagamentoBO autorizacao) Cenario(int idBanco, params (string forma, int idFornecedor, decimal valor, string barras)[] titulos)
		{
			var repo = new Mock<IRepositorio>();
			var bancos = repo.Com(r => r.Bancos);
			bancos.Setup(b => b.Consulta(1)).Returns(new BancoBO { Codigo = "001", Nome = "BANCO DO BRASIL" });
			bancos.Setup(b => b.Consulta(2)).Returns(new BancoBO { Codigo = "237", Nome = "BRADESCO" });
			bancos.Setup(b => b.Consulta(3)).Returns(new BancoBO { Codigo = "999", Nome = "BANCO X" });
			var empresa = new EmpresaBO { Natureza = "JURIDICA", CnpjCpf = "11.222.333/0001-81", RazaoSocial = "FAZENDA BOA VISTA LTDA" };
			// The sede address supplies the paying company's address, and municipality 3 resolves
			// to state 5, sigla MT.
			empresa.AdicionaEndereco(new EmpresaBO.Endereco { IsSede = true, Logradouro = "RODOVIA BR 163", Numero = "12", Complemento = "KM 5", Cep = "78455000", IdMunicipio = 3 });
			repo.Com(r => r.Empresas).Setup(e => e.ConsultaEmpresa(1)).Returns(empresa);
			repo.Com(r => r.Municipios).Setup(m => m.ConsultaMunicipio(3)).Returns(new MunicipioBO { Nome = "LUCAS DO RIO VERDE", IdEstado = 5 });
			repo.Com(r => r.UnidadesDaFederacao).Setup(u => u.ConsultaUnidade(5)).Returns(new UnidadeDaFederacaoBO { Sigla = "MT" });
			var clifor = repo.Com(r => r.ClientesFornecedores);
			// Both suppliers share agency 1234-5 and account 98765-4, but at different banks. The
			// paying bank therefore decides which supplier is same-bank.
			foreach (var (id, banco) in new[] { (9, 1), (8, 2) })
			{
				// The Cnpj is concatenated from the id, so each supplier has a distinct document.
				var fornecedor = new ClienteFornecedorBO { Repositorio = repo.Object, Id = id, Nome = "FORNECEDOR " + id, Juridica = true, Cnpj = "44555666000" + id + "1", Logradouro = "RUA A", Numero = "1", Bairro = "CENTRO", Cep = "78455000", IdMunicipio = 3 };
				fornecedor.AdicionaContaCorrente(new ClienteFornecedorBO.ContaCorrente { IdBanco = banco, CodigoAgencia = "1234-5", Numero = "98765-4" });
				clifor.Setup(c => c.Consulta(id)).Returns(fornecedor);
			}
			// Agency and account carry a check digit after a hyphen. The header built from this
			// account is expected to show file number 42, one above NumeroDoArquivoDePagamentos.
			var conta = new ContaCorrenteBO { Repositorio = repo.Object, Id = 10, IdBanco = idBanco, IdEmpresa = 1, CodigoAgencia = "3344-5", Numero = "123456-7", CodigoDoConvenioDePagamentos = "112233", NumeroDoArquivoDePagamentos = 41 };
			repo.Com(r => r.ContasCorrentes).Setup(c => c.ConsultaConta(10)).Returns(conta);
			var contas = repo.Com(r => r.ContasAPagar);
			var autorizacao = new AutorizacaoDePagamentoBO { Repositorio = repo.Object, Id = 7, IdContaCorrente = 10, DataDeReferencia = D(2024, 5, 20) };
			var n = 0;
			foreach (var (forma, idFornecedor, valor, barras) in titulos)
			{
				// Payable ids run 1, 2, 3… in the order the tuples are given, and each
				// authorization item points to the same id.
				var id = ++n;
				contas.Setup(c => c.Consulta(id)).Returns(new ContaAPagarBO { Id = id, FormaDeCobranca = forma, IdFornecedor = idFornecedor, ValorPrincipal = valor, CodigoDeBarras = barras, DataVencimento = D(2024, 5, 20) });
				autorizacao.AdicionaItem(new AutorizacaoDePagamentoBO.Item { IdContaAPagar = id, ValorAutorizado = valor });
			}
			repo.Com(r => r.ParametrosDeSistema);
			return (repo, conta, autorizacao);
		}

		/// <summary>
		/// Two 44-digit barcodes whose first three digits match the bank codes 001 and 237. The
		/// serializer tests compare them character for character.
		/// </summary>
		internal const string BoletoBB = "00191000000000100000000000000000000000000000";
		internal const string BoletoBradesco = "23791000000000200000000000000000000000000000";

		internal static RemessaDePagamentosDTO Remessa(int idBanco)
		{
			// There are four payables, a deposit and a boleto for each supplier. Against bank 1,
			// supplier 9's deposit is same-bank and supplier 8's goes by TED.
			var (repo, conta, autorizacao) = Cenario(idBanco, ("Depósito", 9, 100m, null), ("Depósito", 8, 200m, null), ("Boleto", 9, 300m, BoletoBB), ("Boleto", 8, 400m, BoletoBradesco));
			return new RemessaDePagamentosBuilder(repo.Object).BuildRemessa(conta, autorizacao);
		}

		[Fact]
		public void C3_46_monta_lotes_de_deposito_ted_e_boletos()
		{
			var remessa = Remessa(1);

			// The header takes the CNPJ digits and splits 123456-7 into 123456 and digit "7". It
			// also carries file number 42 and layout version 84.
			Assert.Equal(("11222333000181", 123456L, "7", 42, 84), (remessa.Cabecalho.InscricaoDaEmpresa, remessa.Cabecalho.NumeroDaContaCorrente, remessa.Cabecalho.DigitoVerificadorDaConta, remessa.Cabecalho.NumeroDoArquivo, remessa.Cabecalho.VersaoDoLayout));
			var deposito = Assert.Single(remessa.LoteDeDepositosProprioBanco.Depositos);
			// Agency 1234-5 is split into 1234 and digit "5", and bank code 001 becomes the number
			// 1.
			Assert.Equal(("FORNECEDOR 9", 1, 100m, 1234, "5"), (deposito.SegmentoA.NomeDoFavorecido, deposito.SegmentoA.CodigoDoBancoFavorecido, deposito.SegmentoA.ValorDoPagamento, deposito.SegmentoA.CodigoDaAgenciaFavorecida, deposito.SegmentoA.DigitoVerificadorDaAgenciaFavorecida));
			// The state sigla MT reaches segment B through the supplier's municipality 3.
			Assert.Equal(("MT", 98), (deposito.SegmentoB.SiglaDoEstado, remessa.LoteDeDepositosProprioBanco.Cabecalho.TipoDePagamento));
			Assert.Equal(237, Assert.Single(remessa.LoteDeTed.Depositos).SegmentoA.CodigoDoBancoFavorecido);
			// The deposit and TED lots come first, so the two boleto lots, one per barcode bank,
			// are numbered 3 and 4.
			Assert.Equal(new[] { 3, 4 }, remessa.LotesDeTitulos.Select(l => l.Cabecalho.CodigoDoLote));
			var boleto = Assert.Single(remessa.LotesDeTitulos[1].TitulosEmCobranca);
			// SeuNumero joins the authorization id 7 and the payable id 4 as "7/4".
			Assert.Equal((BoletoBradesco, 400m, "7/4"), (boleto.CodigoDeBarras, boleto.ValorDoPagamento, boleto.SeuNumero));
			Assert.Equal(4, remessa.Rodape.QuantidadeDeLotes);
			// Each lot holds a header, two detail records and a trailer, 4 records in all. 4 lots
			// × 4 + file header + file trailer = 18.
			Assert.Equal(new[] { 4, 4, 4, 4 }, new[] { remessa.LoteDeDepositosProprioBanco, remessa.LoteDeTed }.Select(l => l.Rodape.QuantidadeDeRegistros).Concat(remessa.LotesDeTitulos.Select(l => l.Rodape.QuantidadeDeRegistros)));
			Assert.Equal(18, remessa.Rodape.QuantidadeDeRegistros);

			var (repo, conta, autorizacao) = Cenario(1, ("Boleto", 9, 300m, BoletoBB));
			// The mutation changes the supplier object the mock returns, so the builder sees the
			// formatted CNPJ and must strip its punctuation.
			repo.Object.ClientesFornecedores.Consulta(9).Cnpj = "44.555.666/0009-91";
			Assert.Equal("44555666000991", new RemessaDePagamentosBuilder(repo.Object).BuildRemessa(conta, autorizacao).LotesDeTitulos[0].TitulosEmCobranca[0].InscricaoDoFavorecido);
		}

		[Fact]
		public void C3_46_pix_com_e_sem_chave()
		{
			// Against bank 2 both payables are Pix. Supplier 9 gets Pix data below and supplier 8
			// has none.
			var (repo, conta, autorizacao) = Cenario(2, ("Pix", 9, 100m, null), ("Pix", 8, 50m, null));
			var fornecedor = repo.Object.ClientesFornecedores.Consulta(9);
			// Chave holds two keys separated by ';', and only the first is expected. The favored
			// bank code 260 comes from the nested Banco, not from IdBanco 4.
			fornecedor.DadosPix = new ClienteFornecedorBO.DadosPixBO { Chave = "pix@f9.com;outra", TipoDeChave = "03", IdBanco = 4, Banco = new ClienteFornecedorBO.DadosPixBancoBO { Codigo = "260" } };

			var remessa = new RemessaDePagamentosBuilder(repo.Object).BuildRemessa(conta, autorizacao);

			var comChave = Assert.Single(remessa.LoteDePixComChave.Transferencias);
			Assert.Equal(("pix@f9.com", "03", 260, 100m), (comChave.SegmentoB.ChavePix, comChave.SegmentoB.TipoDeChave, comChave.SegmentoA.CodigoDoBancoFavorecido, comChave.SegmentoA.ValorDoPagamento));
			// Record numbering restarts inside the Pix lot, and its trailer counts header, A, B
			// and trailer as 4.
			Assert.Equal((1, 2, 4), (comChave.SegmentoA.NumeroDoRegistro, comChave.SegmentoB.NumeroDoRegistro, remessa.LoteDePixComChave.Rodape.QuantidadeDeRegistros));
			var semChave = Assert.Single(remessa.LoteDePixSemChave.Transferencias);
			// Without a key, the transfer uses the supplier's bank account: bank 237 and account
			// 98765 from 98765-4.
			Assert.Equal((237, 98765, 2), (semChave.SegmentoA.CodigoDoBancoFavorecido, semChave.SegmentoA.NumeroDaContaFavorecida, semChave.SegmentoB.NumeroDoRegistro));
			// Only the two Pix lots exist, because no deposits or boletos were authorized.
			Assert.Equal(2, remessa.Rodape.QuantidadeDeLotes);
		}

		[Theory]
		[InlineData(3, "Depósito", "Ainda não há suporte a geração de arquivos de pagamentos para o banco BANCO X!")]
		[InlineData(1, "Cheque", "A autorização possui títulos com forma de cobrança incompatível com remessa bancária!\nOs tipos compatíveis são Boleto, Depósito e Pix!")]
		[InlineData(1, "Pix", "Para esta operação as transferências Pix devem compor uma autorização à parte que contenha apenas essa forma de pagamento!")]
		[InlineData(1, null, "Não há títulos para compor a remessa!")]
		[InlineData(1, "sem convênio", "Código do convênio não informado no cadastro da conta corrente!")]
		[InlineData(1, "sem sede", "Endereço da sede da empresa pagadora não cadastrado!")]
		public void C3_46_recusa_remessa_invalida(int idBanco, string caso, string erro)
		{
			// With a null case, Cenario adds no payables. In every other case a deposit is
			// followed by a second payable carrying the form under test. The "sem" cases keep
			// Depósito and break the account or the company instead.
			var (repo, conta, autorizacao) = caso == null ? Cenario(idBanco) : Cenario(idBanco, ("Depósito", 9, 100m, null), (caso.StartsWith("sem") ? "Depósito" : caso, 8, 10m, null));
			if (caso == "sem convênio") conta.CodigoDoConvenioDePagamentos = null;
			// Clearing the company's address list leaves no sede for the builder to use.
			if (caso == "sem sede") conta.Empresa.Enderecos.Clear();
			Assert.Equal(erro, Assert.Throws<Exception>(() => new RemessaDePagamentosBuilder(repo.Object).BuildRemessa(conta, autorizacao)).Message);
		}
	}
}
