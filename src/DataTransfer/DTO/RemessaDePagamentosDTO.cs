/*
 * Models a payment remittance file as nested record classes. It holds one file header, four single
 * batch slots (own-bank deposits, TED, pix with key, pix without key), a list of title batches and
 * one file trailer. Each batch class derives from LoteDePagamentos, which supplies the shared
 * batch header and trailer, and adds its own detail records. Every record class repeats
 * CodigoDoBanco, CodigoDoLote and TipoDeRegistro, and detail records add NumeroDoRegistro and
 * Segmento. The classes only hold values: no counting, totalling or numbering happens here, so
 * trailer counts and sums hold whatever the builder sets.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class RemessaDePagamentosDTO
	{
		public CabecalhoDeArquivo Cabecalho { get; set; }
		/// <summary>
		/// LoteDeDepositosProprioBanco and LoteDeTed share the LoteDeDepositos type, so the
		/// property that holds a batch, not its class, tells the two apart.
		/// </summary>
		public LoteDeDepositos LoteDeDepositosProprioBanco { get; set; }
		public LoteDeDepositos LoteDeTed { get; set; }
		/// <summary>
		/// Both pix slots share LoteDeTransferenciasPix; the property alone marks whether a batch
		/// is the keyed or the keyless one.
		/// </summary>
		public LoteDeTransferenciasPix LoteDePixComChave { get; set; }
		public LoteDeTransferenciasPix LoteDePixSemChave { get; set; }
		/// <summary>
		/// Title batches are the only ones kept as a list, so a remittance can carry several of
		/// them but at most one batch in each of the other four slots.
		/// </summary>
		public List<LoteDeTitulos> LotesDeTitulos { get; set; }
		public RodapeDeArquivo Rodape { get; set; }

		/// <summary>
		/// File header: company registration, agreement code, agency and account with their check
		/// digits, company and bank names, generation time, file number and layout version.
		/// </summary>
		public class CabecalhoDeArquivo
		{
			public int CodigoDoBanco { get; set; }
			public int CodigoDoLote { get; set; }
			public int TipoDeRegistro { get; set; }
			public int TipoDeInscricaoDaEmpresa { get; set; }
			public string InscricaoDaEmpresa { get; set; }
			public string CodigoDoConvenio { get; set; }
			public int CodigoDaAgencia { get; set; }
			public string DigitoVerificadorDaAgencia { get; set; }
			/// <summary>
			/// Account numbers are long here, in the batch header and in the favored-account
			/// fields, while agency codes stay int and check digits are strings.
			/// </summary>
			public long NumeroDaContaCorrente { get; set; }
			public string DigitoVerificadorDaConta { get; set; }
			public string NomeDaEmpresa { get; set; }
			public string NomeDoBanco { get; set; }
			public int CodigoRemessaRetorno { get; set; }
			public DateTime DataEHoraDaGeracao { get; set; }
			public int NumeroDoArquivo { get; set; }
			public int VersaoDoLayout { get; set; }
			public int DensidadeDeGravacao { get; set; }
		}

		/// <summary>
		/// File trailer: counts of batches, records and reconciliation accounts. Nothing here
		/// derives them from the batches above.
		/// </summary>
		public class RodapeDeArquivo
		{
			public int CodigoDoBanco { get; set; }
			public int CodigoDoLote { get; set; }
			public int TipoDeRegistro { get; set; }
			public int QuantidadeDeLotes { get; set; }
			public int QuantidadeDeRegistros { get; set; }
			public int QuantidadeDeContasParaConciliacao { get; set; }
		}

		/// <summary>
		/// Cabeçalho e rodapé comuns aos lotes de depósitos, de transferências pix e de títulos.
		/// </summary>
		public abstract class LoteDePagamentos
		{
			/// <summary>
			/// The base is abstract, so a batch is built through a subclass. Each of the three
			/// subclasses shown inherits this header and trailer pair.
			/// </summary>
			public CabecalhoDeLote Cabecalho { get; set; }
			public RodapeDeLote Rodape { get; set; }

			/// <summary>
			/// The batch header repeats the company and account identification of the file header.
			/// It adds operation, payment type and form, purpose, history, the company address and
			/// Ocorrencias.
			/// </summary>
			public class CabecalhoDeLote
			{
				public int CodigoDoBanco { get; set; }
				public int CodigoDoLote { get; set; }
				public int TipoDeRegistro { get; set; }
				public string TipoDeOperacao { get; set; }
				public int TipoDePagamento { get; set; }
				public int FormaDePagamento { get; set; }
				public int VersaoDoLayout { get; set; }
				public int TipoDeInscricaoDaEmpresa { get; set; }
				public string InscricaoDaEmpresa { get; set; }
				public string CodigoDoConvenio { get; set; }
				public int CodigoDaAgencia { get; set; }
				public string DigitoVerificadorDaAgencia { get; set; }
				public long NumeroDaContaCorrente { get; set; }
				public string DigitoVerificadorDaConta { get; set; }
				/// <summary>
				/// Alongside the separate agency and account digits, a third string holds a
				/// combined agency/account digit. The deposit and pix A segments repeat this trio
				/// for the favored account.
				/// </summary>
				public string DigitoVerificadorDaAgenciaConta { get; set; }
				public string NomeDaEmpresa { get; set; }
				public string FinalidadeDoLote { get; set; }
				public string Historico { get; set; }
				public string EnderecoDaEmpresa { get; set; }
				public int NumeroDoLocal { get; set; }
				public string ComplementoDoEndereco { get; set; }
				public string NomeDaCidade { get; set; }
				public int Cep { get; set; }
				public string SiglaDoEstado { get; set; }
				public string Ocorrencias { get; set; }
			}

			/// <summary>
			/// Batch trailer: a record count and ValorDosPagamentos as a decimal. Neither is
			/// computed here from the batch's detail list.
			/// </summary>
			public class RodapeDeLote
			{
				public int CodigoDoBanco { get; set; }
				public int CodigoDoLote { get; set; }
				public int TipoDeRegistro { get; set; }
				public int QuantidadeDeRegistros { get; set; }
				public decimal ValorDosPagamentos { get; set; }
				public string Ocorrencias { get; set; }
			}
		}

		/// <summary>
		/// Deposit batch, used for both the own-bank slot and the TED slot.
		/// </summary>
		public class LoteDeDepositos : LoteDePagamentos
		{
			public List<Deposito> Depositos { get; set; }

			/// <summary>
			/// One deposit pairs an A segment, with payment and favored-account data, and a B
			/// segment, with the favored party's registration and address. Each segment carries its
			/// own NumeroDoRegistro.
			/// </summary>
			public class Deposito
			{
				public DepositoSegmentoA SegmentoA { get; set; }
				public DepositoSegmentoB SegmentoB { get; set; }
			}

			public class DepositoSegmentoA
			{
				public int CodigoDoBanco { get; set; }
				public int CodigoDoLote { get; set; }
				public int TipoDeRegistro { get; set; }
				public int NumeroDoRegistro { get; set; }
				public string Segmento { get; set; }
				public int TipoDeMovimento { get; set; }
				public int CodigoDaInstrucao { get; set; }
				public int CodigoDaCamaraCentralizadora { get; set; }
				public int CodigoDoBancoFavorecido { get; set; }
				public int CodigoDaAgenciaFavorecida { get; set; }
				public string DigitoVerificadorDaAgenciaFavorecida { get; set; }
				public long NumeroDaContaFavorecida { get; set; }
				public string DigitoVerificadorDaContaFavorecida { get; set; }
				public string DigitoVerificadorDaAgenciaContaFavorecida { get; set; }
				public string InscricaoDoFavorecido { get; set; }
				public string NomeDoFavorecido { get; set; }
				public string NumeroDoDocumentoDoPagador { get; set; }
				/// <summary>
				/// DataDePagamento and ValorDoPagamento are kept apart from DataEfetiva and
				/// ValorEfetivo below; nothing here copies one pair into the other.
				/// </summary>
				public DateTime DataDePagamento { get; set; }
				public string TipoDeMoeda { get; set; }
				/// <summary>
				/// QuantidadeDeMoeda is a decimal paired with TipoDeMoeda as a string.
				/// </summary>
				public decimal QuantidadeDeMoeda { get; set; }
				public decimal ValorDoPagamento { get; set; }
				public string NossoNumero { get; set; }
				public DateTime DataEfetiva { get; set; }
				public decimal ValorEfetivo { get; set; }
				public int CodigoDaFinalidade { get; set; }
				public int NumeroDoDocumentoNoRetorno { get; set; }
				public int AvisoAoFavorecido { get; set; }
				public string Ocorrencias { get; set; }
			}

			/// <summary>
			/// The B segment holds the registration type as an int, plus address, email, due date
			/// and the document, rebate, discount, interest and fine values.
			/// </summary>
			public class DepositoSegmentoB
			{
				public int CodigoDoBanco { get; set; }
				public int CodigoDoLote { get; set; }
				public int TipoDeRegistro { get; set; }
				public int NumeroDoRegistro { get; set; }
				public string Segmento { get; set; }
				public int TipoDeInscricaoDoFavorecido { get; set; }
				public string InscricaoDoFavorecido { get; set; }
				public string EnderecoDoFavorecido { get; set; }
				public int NumeroDoLocal { get; set; }
				public string ComplementoDoEndereco { get; set; }
				public string Bairro { get; set; }
				public string NomeDaCidade { get; set; }
				public int Cep { get; set; }
				public string SiglaDoEstado { get; set; }
				public string Email { get; set; }
				public DateTime DataDeVencimento { get; set; }
				public decimal ValorDoDocumento { get; set; }
				public decimal ValorDoAbatimento { get; set; }
				public decimal ValorDoDesconto { get; set; }
				public decimal ValorDaMora { get; set; }
				public decimal ValorDaMulta { get; set; }
				public string CodigoDoDocumentoDoFavorecido { get; set; }
				public int AvisoAoFavorecido { get; set; }
			}
		}

		/// <summary>
		/// Pix batch, used for both pix slots. Its segments have no Ocorrencias field, unlike the
		/// deposit A segment and the batch header and trailer.
		/// </summary>
		public class LoteDeTransferenciasPix : LoteDePagamentos
		{
			public List<TransferenciaPix> Transferencias { get; set; }

			public class TransferenciaPix
			{
				public TransferenciaPixSegmentoA SegmentoA { get; set; }
				public TransferenciaPixSegmentoB SegmentoB { get; set; }
			}

			/// <summary>
			/// The pix A segment mirrors the deposit A segment without CodigoDaInstrucao,
			/// QuantidadeDeMoeda, NossoNumero, the effective date and value, or the return document
			/// number, and it adds TipoDeTransferencia.
			/// </summary>
			public class TransferenciaPixSegmentoA
			{
				public int CodigoDoBanco { get; set; }
				public int CodigoDoLote { get; set; }
				public int TipoDeRegistro { get; set; }
				public int NumeroDoRegistro { get; set; }
				public string Segmento { get; set; }
				public int TipoDeMovimento { get; set; }
				public int CodigoDaCamaraCentralizadora { get; set; }
				public int CodigoDoBancoFavorecido { get; set; }
				public int CodigoDaAgenciaFavorecida { get; set; }
				public string DigitoVerificadorDaAgenciaFavorecida { get; set; }
				public long NumeroDaContaFavorecida { get; set; }
				public string DigitoVerificadorDaContaFavorecida { get; set; }
				public string DigitoVerificadorDaAgenciaContaFavorecida { get; set; }
				public string InscricaoDoFavorecido { get; set; }
				public string NomeDoFavorecido { get; set; }
				public string NumeroDoDocumentoDoPagador { get; set; }
				public DateTime DataDePagamento { get; set; }
				public string TipoDeMoeda { get; set; }
				public string TipoDeTransferencia { get; set; }
				public decimal ValorDoPagamento { get; set; }
				public int CodigoDaFinalidade { get; set; }
				public int AvisoAoFavorecido { get; set; }
			}

			/// <summary>
			/// The pix B segment holds TipoDeChave and ChavePix, the favored party's registration,
			/// UidTransacao and InformacaoEntreUsuarios in place of an address.
			/// </summary>
			public class TransferenciaPixSegmentoB
			{
				public int CodigoDoBanco { get; set; }
				public int CodigoDoLote { get; set; }
				public int TipoDeRegistro { get; set; }
				public int NumeroDoRegistro { get; set; }
				public string Segmento { get; set; }
				public string TipoDeChave { get; set; }
				public int TipoDeInscricaoDoFavorecido { get; set; }
				public string InscricaoDoFavorecido { get; set; }
				public string UidTransacao { get; set; }
				public string InformacaoEntreUsuarios { get; set; }
				public string ChavePix { get; set; }
			}
		}

		/// <summary>
		/// Title batch: unlike the other two, it uses one flat record per title rather than an A/B
		/// segment pair.
		/// </summary>
		public class LoteDeTitulos : LoteDePagamentos
		{
			public List<TituloEmCobranca> TitulosEmCobranca { get; set; }

			/// <summary>
			/// Each title record holds its own bank, batch and record numbers, the bar code, the
			/// due and payment dates, and the nominal, discount, increase and paid values.
			/// </summary>
			public class TituloEmCobranca
			{
				public int CodigoDoBanco { get; set; }
				public int CodigoDoLote { get; set; }
				public int TipoDeRegistro { get; set; }
				public int NumeroDoRegistro { get; set; }
				public string Segmento { get; set; }
				public int TipoDeMovimento { get; set; }
				public int CodigoDaInstrucao { get; set; }
				public string NomeDoFavorecido { get; set; }
				public DateTime DataDeVencimento { get; set; }
				public decimal ValorNominalDoTitulo { get; set; }
				public decimal ValorDosDescontos { get; set; }
				public decimal ValorDosAcrescimos { get; set; }
				public DateTime DataDePagamento { get; set; }
				public decimal ValorDoPagamento { get; set; }
				public string SeuNumero { get; set; }
				public string CodigoDeBarras { get; set; }
				public int CodigoDaMoeda { get; set; }
				/// <summary>
				/// Registration types here are strings, while the deposit and pix B segments hold
				/// TipoDeInscricaoDoFavorecido as an int.
				/// </summary>
				public string TipoDeInscricaoDoFavorecido { get; set; }
				public string InscricaoDoFavorecido { get; set; }
				/// <summary>
				/// A final beneficiary can be given apart from the favored party, with its own
				/// registration type, registration and name.
				/// </summary>
				public string TipoDeInscricaoDoBeneficiarioFinal { get; set; }
				public string InscricaoDoBeneficiarioFinal { get; set; }
				public string NomeDoBeneficiarioFinal { get; set; }
				public string NossoNumero { get; set; }
				public string Ocorrencias { get; set; }
			}
		}
	}
}
