/*
 * Tests the CNAB 240 remittance reader on fixed-width files built in memory. L lays each
 * 240-column line, and Arquivo puts eight lines together: a file header, a lot header, one segment
 * A deposit and its lot footer, a title lot header, one title detail and its footer, and the file
 * trailer. The tests check the parsed fields for bank code 341. For code 001 they check which
 * segments are read. They also check that code 237 and an unknown code are rejected with their own
 * messages.
 */
using System;
using System.Linq;
using Domain.Financeiro;
using Xunit;

namespace Domain.Tests.C5
{
	public class RemessaDePagamentosDeserializerTests
	{
		/// <summary>240-column CNAB line: text at column 0, then (position, text) fields.</summary>
		static string L(string inicio, params object[] campos)
		{
			// Padding with 240 spaces and then cutting to 240 keeps every line exactly 240
			// columns, even when inicio is longer. Fields then overwrite the blanks in place at
			// zero-based columns.
			var linha = (inicio + new string(' ', 240)).Substring(0, 240).ToCharArray();
			// campos alternates a column (int) and a text (string). An odd count makes campos[i +
			// 1] throw, and a field that runs past column 240 makes CopyTo throw.
			for (int i = 0; i < campos.Length; i += 2)
				((string)campos[i + 1]).CopyTo(0, linha, (int)campos[i], ((string)campos[i + 1]).Length);
			return new string(linha);
		}

		static string[] Arquivo(string banco, string detalheDeTitulo) => new[]
		{
			L(banco + "00000", 17, "2", 18, "12345678000190", 72, "FAZENDA BOA VISTA", 142, "1", 143, "05032024143000"),
			L(banco + "00011C2001", 52, "01234", 58, "000000012345", 71, "6"),
			L(banco + "00013", 8, "00001A000", 20, "033", 43, "JOSE DA SILVA", 93, "10032024", 119, "000000000012345"),
			L(banco + "00015", 17, "000003", 23, "000000000000012345"),
			L(banco + "00021C2031"),
			detalheDeTitulo,
			L(banco + "00025", 17, "000003", 23, "000000000000050000"),
			L(banco + "99999", 17, "000002", 23, "000008"),
		};

		/// <summary>
		/// The letter passed as segmento lands at column 13 (8 + 5). The amount at column 99 is
		/// read with two implied decimals, so 000000000050000 becomes 500.00.
		/// </summary>
		static string Titulo(string banco, string segmento) =>
			L(banco + "00023", 8, "00001" + segmento + "000", 17, "34191790010104351004791020150008291070026000", 61, "FORNECEDOR X", 91, "15032024", 99, "000000000050000");

		[Fact]
		public void C5_10_DeserializaCnab240_le_cabecalho_lotes_e_rodape_do_itau()
		{
			var remessa = new RemessaDePagamentosDeserializer().DeserializaCnab240(Arquivo("341", Titulo("341", "J")));

			Assert.Equal(341, remessa.Cabecalho.CodigoDoBanco);
			Assert.Equal("12345678000190", remessa.Cabecalho.InscricaoDaEmpresa);
			// Column 143 holds day, month, year, hour, minute and second, so 05032024143000
			// becomes 5 March 2024, 14:30:00.
			Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 0), remessa.Cabecalho.DataEHoraDaGeracao);
			Assert.Equal(1234, remessa.LoteDeDepositosProprioBanco.Cabecalho.CodigoDaAgencia);
			var deposito = Assert.Single(remessa.LoteDeDepositosProprioBanco.Depositos).SegmentoA;
			Assert.Equal(33, deposito.CodigoDoBancoFavorecido);
			Assert.Equal("JOSE DA SILVA", deposito.NomeDoFavorecido.Trim());
			Assert.Equal(new DateTime(2024, 3, 10), deposito.DataDePagamento);
			// The amount 000000000012345 at column 119 carries two implied decimals and becomes
			// 123.45.
			Assert.Equal(123.45m, deposito.ValorDoPagamento);
			Assert.Equal(123.45m, remessa.LoteDeDepositosProprioBanco.Rodape.ValorDosPagamentos);
			Assert.Null(remessa.LoteDeTed);
			var titulo = Assert.Single(Assert.Single(remessa.LotesDeTitulos).TitulosEmCobranca);
			Assert.Equal(500m, titulo.ValorNominalDoTitulo);
			Assert.Equal(new DateTime(2024, 3, 15), titulo.DataDeVencimento);
			// The trailer's counts (000002 at column 17, 000008 at column 23) match the two lots
			// and the eight lines that Arquivo builds.
			Assert.Equal(2, remessa.Rodape.QuantidadeDeLotes);
			Assert.Equal(8, remessa.Rodape.QuantidadeDeRegistros);
		}

		[Fact]
		public void C5_10_banco_do_brasil_ignora_segmento_Z_dos_titulos()
		{
			var remessa = new RemessaDePagamentosDeserializer().DeserializaCnab240(Arquivo("001", Titulo("001", "Z")));

			Assert.Equal(1, remessa.Cabecalho.CodigoDoBanco);
			Assert.Single(remessa.LoteDeDepositosProprioBanco.Depositos);
			Assert.Empty(Assert.Single(remessa.LotesDeTitulos).TitulosEmCobranca);
		}

		[Fact]
		public void C5_10_banco_do_brasil_le_so_os_segmentos_A_dos_depositos()
		{
			var linhas = Arquivo("001", Titulo("001", "J")).ToList();
			// Inserting at index 3 puts segment B, a second A and another B after the first A and
			// before the lot footer. Only the two A amounts (123.45 and 100.00) should become
			// deposits.
			linhas.InsertRange(3, new[] { L("00100013", 8, "00002B", 17, "1", 18, "00012345678901"), L("00100013", 8, "00003A000", 20, "001", 43, "MARIA", 93, "10032024", 119, "000000000010000"), L("00100013", 8, "00004B", 17, "1", 18, "00098765432100") });

			var remessa = new RemessaDePagamentosDeserializer().DeserializaCnab240(linhas.ToArray());

			Assert.Equal(new[] { 123.45m, 100m }, remessa.LoteDeDepositosProprioBanco.Depositos.Select(d => d.SegmentoA.ValorDoPagamento));
		}

		[Theory]
		[InlineData("237", "Operação indisponível para o Bradesco!")]
		[InlineData("999", "Sem suporte a essa operação para o banco 999!")]
		public void C5_10_bradesco_e_banco_desconhecido_falham(string banco, string mensagem)
		{
			var erro = Assert.Throws<Exception>(() => new RemessaDePagamentosDeserializer().DeserializaCnab240(Arquivo(banco, Titulo(banco, "J"))));
			Assert.Equal(mensagem, erro.Message);
		}
	}
}
