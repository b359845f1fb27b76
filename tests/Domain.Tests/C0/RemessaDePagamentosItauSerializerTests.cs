/*
 * Serializes a payment remittance into fixed-width 240-character lines and checks fields by
 * offset. Helpers build one file with five lots: same-bank deposits, a transfer to another bank,
 * Pix with key, Pix without key, and bank titles. The test reads positions from the split output,
 * then reruns the serializer with an amount whose cents exceed int range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Financeiro;
using Xunit;
using R = DataTransfer.DTO.RemessaDePagamentosDTO;

namespace Domain.Tests.C0
{
	public class RemessaDePagamentosItauSerializerTests
	{
		/// <summary>
		/// Shared lot header and trailer in which only the lot number and payment form vary; every
		/// trailer claims 4 records and 1500.55.
		/// </summary>
		static T Lote<T>(int lote, int forma) where T : R.LoteDePagamentos, new() => new T
		{
			Cabecalho = new R.LoteDePagamentos.CabecalhoDeLote { CodigoDoBanco = 341, CodigoDoLote = lote, TipoDeRegistro = 1, TipoDeOperacao = "C", TipoDePagamento = 20, FormaDePagamento = forma, VersaoDoLayout = 30,
				TipoDeInscricaoDaEmpresa = 2, InscricaoDaEmpresa = "12345678000190", CodigoDaAgencia = 1234, NumeroDaContaCorrente = 56789, DigitoVerificadorDaConta = "1", DigitoVerificadorDaAgenciaConta = "1",
				NomeDaEmpresa = "FAZENDA", FinalidadeDoLote = "", Historico = "", EnderecoDaEmpresa = "RUA A", NumeroDoLocal = 10, ComplementoDoEndereco = "", NomeDaCidade = "CASCAVEL", Cep = 85800000, SiglaDoEstado = "PR" },
			Rodape = new R.LoteDePagamentos.RodapeDeLote { CodigoDoBanco = 341, CodigoDoLote = lote, TipoDeRegistro = 5, QuantidadeDeRegistros = 4, ValorDosPagamentos = 1500.55m }
		};

		/// <summary>
		/// The clearing-house code is 0 when the payee bank is 341 and 18 otherwise. The payee name
		/// is longer than its 30-character field.
		/// </summary>
		static R.LoteDeDepositos.DepositoSegmentoA SegA(int banco) => new R.LoteDeDepositos.DepositoSegmentoA { CodigoDoBanco = 341, CodigoDoLote = 1, TipoDeRegistro = 3, Segmento = "A", CodigoDoBancoFavorecido = banco,
			CodigoDaAgenciaFavorecida = 321, NumeroDaContaFavorecida = 4567, DigitoVerificadorDaAgenciaContaFavorecida = "9", NomeDoFavorecido = "JOAO DA SILVA SAUROS DE ALMEIDA PRADO", NumeroDoDocumentoDoPagador = "CP1",
			DataDePagamento = new DateTime(2024, 5, 10), TipoDeMoeda = "REA", ValorDoPagamento = 1500.55m, InscricaoDoFavorecido = "12345678901", CodigoDaCamaraCentralizadora = banco == 341 ? 0 : 18 };

		/// <summary>
		/// Keyed Pix transfer: segment A holds the account data, and segment B holds key type 03
		/// and the key itself.
		/// </summary>
		static R.LoteDeTransferenciasPix Pix(int lote)
		{
			var pix = Lote<R.LoteDeTransferenciasPix>(lote, 45);
			pix.Transferencias = new List<R.LoteDeTransferenciasPix.TransferenciaPix> { new R.LoteDeTransferenciasPix.TransferenciaPix {
				SegmentoA = new R.LoteDeTransferenciasPix.TransferenciaPixSegmentoA { CodigoDoBanco = 341, CodigoDoLote = lote, TipoDeRegistro = 3, NumeroDoRegistro = 1, Segmento = "A", CodigoDoBancoFavorecido = 1,
					CodigoDaAgenciaFavorecida = 1, NumeroDaContaFavorecida = 2, DigitoVerificadorDaAgenciaContaFavorecida = "3", NomeDoFavorecido = "MARIA", NumeroDoDocumentoDoPagador = "P1", DataDePagamento = new DateTime(2024, 5, 10),
					TipoDeMoeda = "REA", TipoDeTransferencia = "04", ValorDoPagamento = 10m, InscricaoDoFavorecido = "1" },
				SegmentoB = new R.LoteDeTransferenciasPix.TransferenciaPixSegmentoB { CodigoDoBanco = 341, CodigoDoLote = lote, TipoDeRegistro = 3, NumeroDoRegistro = 2, Segmento = "B", TipoDeChave = "03",
					TipoDeInscricaoDoFavorecido = 1, InscricaoDoFavorecido = "98765432100", UidTransacao = "", InformacaoEntreUsuarios = "", ChavePix = "maria@x.com" } } };
			return pix;
		}

		[Fact]
		public void C0_34_serializa_remessa_sispag_com_todos_os_tipos_de_lote()
		{
			var depositos = Lote<R.LoteDeDepositos>(1, 1);
			depositos.Depositos = new List<R.LoteDeDepositos.Deposito> { new R.LoteDeDepositos.Deposito { SegmentoA = SegA(341) } };
			var ted = Lote<R.LoteDeDepositos>(2, 41);
			ted.Depositos = new List<R.LoteDeDepositos.Deposito> { new R.LoteDeDepositos.Deposito { SegmentoA = SegA(1) } };
			var titulos = Lote<R.LoteDeTitulos>(5, 31);
			titulos.TitulosEmCobranca = new List<R.LoteDeTitulos.TituloEmCobranca> { new R.LoteDeTitulos.TituloEmCobranca { CodigoDoBanco = 341, CodigoDoLote = 5, TipoDeRegistro = 3, NumeroDoRegistro = 1, Segmento = "J",
				CodigoDeBarras = new string('7', 44), NomeDoFavorecido = "COOPERATIVA", DataDeVencimento = new DateTime(2024, 5, 9), ValorNominalDoTitulo = 99.9m, DataDePagamento = new DateTime(2024, 5, 10), ValorDoPagamento = 99.9m,
				SeuNumero = "T1", TipoDeInscricaoDoFavorecido = "2", InscricaoDoFavorecido = "11222333000144", TipoDeInscricaoDoBeneficiarioFinal = "1", InscricaoDoBeneficiarioFinal = "12345678909", NomeDoBeneficiarioFinal = "JOSE" } };
			// The second title leaves dates and values at their defaults and uses beneficiary type
			// 0.
			titulos.TitulosEmCobranca.Add(new R.LoteDeTitulos.TituloEmCobranca { CodigoDoBanco = 341, CodigoDoLote = 5, TipoDeRegistro = 3, NumeroDoRegistro = 2, Segmento = "J", CodigoDeBarras = new string('8', 44), NomeDoFavorecido = "AGROPECUARIA",
				SeuNumero = "T2", TipoDeInscricaoDoFavorecido = "2", InscricaoDoFavorecido = "11222333000144", TipoDeInscricaoDoBeneficiarioFinal = "0" });
			var remessa = new R
			{
				Cabecalho = new R.CabecalhoDeArquivo { CodigoDoBanco = 341, TipoDeRegistro = 0, VersaoDoLayout = 81, TipoDeInscricaoDaEmpresa = 2, InscricaoDaEmpresa = "12345678000190", CodigoDaAgencia = 1234,
					NumeroDaContaCorrente = 56789, DigitoVerificadorDaConta = "1", NomeDaEmpresa = "FAZENDA", NomeDoBanco = "BANCO ITAU SA", CodigoRemessaRetorno = 1, DataEHoraDaGeracao = new DateTime(2024, 5, 9, 14, 30, 5) },
				LoteDeDepositosProprioBanco = depositos, LoteDeTed = ted, LoteDePixComChave = Pix(3), LoteDePixSemChave = Pix(4),
				LotesDeTitulos = new List<R.LoteDeTitulos> { titulos },
				Rodape = new R.RodapeDeArquivo { CodigoDoBanco = 341, CodigoDoLote = 9999, QuantidadeDeLotes = 5, QuantidadeDeRegistros = 21 }
			};

			// Empty entries are dropped so that a trailing line break does not add a line.
			var linhas = new RemessaDePagamentosItauSerializer().Serializa(remessa).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

			// 21 records: file header at 0, deposits at 1–3, the other-bank lot at 4–6, keyed Pix
			// at 7–10, keyless Pix at 11–13 with no segment B, titles at 14–19 (header, four J
			// records, trailer), and the file trailer at 20.
			Assert.Equal(21, linhas.Length);
			Assert.All(linhas, l => Assert.Equal(240, l.Length));
			// Bank 341, lot 0000, record type 0, six blanks, layout 081, then inscription type 2
			// and the 14-digit CNPJ.
			Assert.Equal("34100000      081212345678000190", linhas[0].Substring(0, 32));
			// The generation time 09/05/2024 14:30:05 is written as ddMMyyyyHHmmss.
			Assert.Equal("09052024143005", linhas[0].Substring(143, 14));
			// Segment A layout: lot 0001, record 00001, clearing code 000, payee bank 341, agency
			// in 5 digits, blank, account in 12 digits, blank, digit, then the name cut to 30
			// characters.
			Assert.Equal("3410001300001A000000341" + "00321 000000004567 9" + "JOAO DA SILVA SAUROS DE ALMEID", linhas[2].Substring(0, 73));
			// 1500.55 becomes 150055 cents, zero-padded to 15 digits.
			Assert.Equal("000000000150055", linhas[2].Substring(119, 15));
			Assert.Equal("00321 000000004567 9", linhas[5].Substring(23, 20));
			// Deposit lot trailer: a 6-digit record count of 4, then an 18-digit total in cents.
			Assert.Equal("000004000000000000150055", linhas[3].Substring(17, 24));
			// The transfer to bank 1 carries clearing code 018.
			Assert.Equal("018", linhas[5].Substring(17, 3));
			// Segment B layout: lot 0003, record 00002, key type 03, blank, inscription type 1,
			// and the inscription padded to 14 digits.
			Assert.Equal("3410003300002B03 100098765432100", linhas[9].Substring(0, 32));
			// The key sits left-aligned in a 100-character field.
			Assert.Equal("maria@x.com", linhas[9].Substring(127, 100).TrimEnd());
			// Keyless Pix writes the account data at the same offsets as the deposits.
			Assert.Equal("00001 000000000002 3", linhas[12].Substring(23, 20));
			// The 44-digit barcode starts at offset 17 of the first J record.
			Assert.Equal(new string('7', 44), linhas[15].Substring(17, 44));
			// In the first title's second J record: beneficiary type 1, its 11-digit number padded
			// to 15 digits, then the name.
			Assert.Equal("1000012345678909JOSE", linhas[16].Substring(131, 20));
			// Records are renumbered 1 to 4 inside the lot, ignoring the NumeroDoRegistro values 1
			// and 2 given, and each title takes two J records.
			Assert.Equal(new[] { "00001J", "00002J", "00003J", "00004J" }, new[] { 15, 16, 17, 18 }.Select(i => linhas[i].Substring(8, 6)));
			// File trailer: lot 9999, type 9, nine blanks, then 5 lots and 21 records taken from
			// the Rodape values.
			Assert.Equal("34199999         000005000021", linhas[20].Substring(0, 29));

			titulos.TitulosEmCobranca[0].ValorNominalDoTitulo = titulos.TitulosEmCobranca[0].ValorDoPagamento = titulos.Rodape.ValorDosPagamentos = 25000000m; // acima de int.MaxValue centavos
			linhas = new RemessaDePagamentosItauSerializer().Serializa(remessa).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// 25,000,000 is 2,500,000,000 cents, above 2,147,483,647. The title's nominal value
			// still prints in 15 digits and the lot total in 18.
			Assert.Equal(("000002500000000", "000000002500000000"), (linhas[15].Substring(99, 15), linhas[19].Substring(23, 18)));
		}
	}
}
