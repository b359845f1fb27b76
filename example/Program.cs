// The library's example: reads a boleto typed line ("linha digitável") and writes the Itaú (SISPAG) remittance
// file that pays it from one company account, as the application does, with no data layer.
using System;
using System.Collections.Generic;
using Constants.VO;
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.type;
using R = DataTransfer.DTO.RemessaDePagamentosDTO;

namespace Example
{
	/// <summary>
	/// Entry class of the example. Main drives the run and Remessa builds the payment file in
	/// memory, so the only inputs are the command-line argument and the current clock.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Reads the typed line from the first argument, prints the bill's bank, due date, value
		/// and barcode, then writes the serialized remittance. Returns 0 on success, or 1 after
		/// printing the message of any exception thrown along the way.
		/// </summary>
		public static int Main(string[] args)
		{
			// UTF8Encoding(false) emits no byte order mark, so the remittance written to standard
			// output gets no leading extra bytes and accented labels still print.
			Console.OutputEncoding = new System.Text.UTF8Encoding(false);
			try
			{
				// With no argument, null is passed to the constructor, which decides what that
				// means; anything it throws lands in the catch below.
				var representacao = new RepresentacaoNumericaDeBoleto(args.Length > 0 ? args[0] : null);
				var codigoDeBarras = new CodigoDeBarrasDeBoleto(representacao);
				Console.WriteLine($"Banco:              {codigoDeBarras.CodigoDoBancoFavorecido:000}");
				Console.WriteLine($"Vencimento:         {codigoDeBarras.DataDeVencimento:dd/MM/yyyy}");
				Console.WriteLine($"Valor:              {codigoDeBarras.Valor:0.00}");
				Console.WriteLine($"Código de barras:   {codigoDeBarras.Codigo}");
				Console.WriteLine();
				// Write, not WriteLine, so nothing is added after the serializer's own output.
				Console.Write(new RemessaDePagamentosItauSerializer().Serializa(Remessa(codigoDeBarras)));
				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		// One Itaú lot of one bill, paid today from the company's account (made-up company, agency and account).
		static R Remessa(CodigoDeBarrasDeBoleto boleto)
		{
			var itau = Constants.Constants.Bancos.Itau;
			// The bank code is padded to three digits before it is compared with Itaú's "341".
			// Code 341 gives form 30, titles of the bank itself; code 1 becomes "001" and gives
			// form 31, titles of other banks.
			var forma = boleto.CodigoDoBancoFavorecido.ToString("000") == itau.Codigo ? FormaDePagamentoItauVO.TitulosProprioBanco : FormaDePagamentoItauVO.TitulosOutrosBancos;
			// Lot 1 holds the single title. The lot trailer's record count and total are literals
			// set for that one title and are not computed from TitulosEmCobranca.
			var lote = new R.LoteDeTitulos
			{
				Cabecalho = new R.LoteDePagamentos.CabecalhoDeLote
				{
					CodigoDoBanco = 341, CodigoDoLote = 1, TipoDeRegistro = 1, TipoDeOperacao = "C", TipoDePagamento = 20, FormaDePagamento = forma.Codigo,
					VersaoDoLayout = itau.VersaoDoLayoutDoLoteDePagamentos, TipoDeInscricaoDaEmpresa = 2, InscricaoDaEmpresa = "12345678000190",
					CodigoDaAgencia = 1234, NumeroDaContaCorrente = 56789, DigitoVerificadorDaConta = "0", NomeDaEmpresa = "FAZENDA BOA VISTA LTDA",
					FinalidadeDoLote = string.Empty, Historico = string.Empty, EnderecoDaEmpresa = "RUA DAS PALMEIRAS", NumeroDoLocal = 100,
					ComplementoDoEndereco = string.Empty, NomeDaCidade = "SORRISO", Cep = 78890000, SiglaDoEstado = "MT"
				},
				TitulosEmCobranca = new List<R.LoteDeTitulos.TituloEmCobranca>
				{
					new R.LoteDeTitulos.TituloEmCobranca
					{
						// Segment J, record 1 of lot 1. The payment value equals the nominal
						// value, and the payment date is today.
						CodigoDoBanco = 341, CodigoDoLote = 1, TipoDeRegistro = 3, NumeroDoRegistro = 1, Segmento = "J", NomeDoFavorecido = "FORNECEDOR DE INSUMOS SA",
						DataDeVencimento = boleto.DataDeVencimento, ValorNominalDoTitulo = boleto.Valor, DataDePagamento = DateTime.Today, ValorDoPagamento = boleto.Valor,
						SeuNumero = "1/1", CodigoDeBarras = boleto.Codigo, CodigoDaMoeda = boleto.CodigoDaMoeda, TipoDeInscricaoDoFavorecido = "2",
						InscricaoDoFavorecido = "98765432000110", TipoDeInscricaoDoBeneficiarioFinal = "0"
					}
				},
				Rodape = new R.LoteDePagamentos.RodapeDeLote { CodigoDoBanco = 341, CodigoDoLote = 1, TipoDeRegistro = 5, QuantidadeDeRegistros = 4, ValorDosPagamentos = boleto.Valor }
			};
			// The file header is record type 0 and carries Itaú's file layout version. The trailer
			// is type 9 in lot 9999, and its counts are literals for one lot.
			return new R
			{
				Cabecalho = new R.CabecalhoDeArquivo
				{
					CodigoDoBanco = 341, TipoDeRegistro = 0, VersaoDoLayout = itau.VersaoDoLayoutDoArquivoDePagamentos, TipoDeInscricaoDaEmpresa = 2,
					InscricaoDaEmpresa = "12345678000190", CodigoDaAgencia = 1234, NumeroDaContaCorrente = 56789, DigitoVerificadorDaConta = "0",
					NomeDaEmpresa = "FAZENDA BOA VISTA LTDA", NomeDoBanco = "BANCO ITAU SA", CodigoRemessaRetorno = 1, DataEHoraDaGeracao = DateTime.Now, NumeroDoArquivo = 1
				},
				LotesDeTitulos = new List<R.LoteDeTitulos> { lote },
				Rodape = new R.RodapeDeArquivo { CodigoDoBanco = 341, CodigoDoLote = 9999, TipoDeRegistro = 9, QuantidadeDeLotes = 1, QuantidadeDeRegistros = 6 }
			};
		}
	}
}
