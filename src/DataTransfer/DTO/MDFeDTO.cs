/*
 * Holds one manifest document and its attachments: emission metadata, XML text and access key,
 * contracting and Ciot parties, origin and destination municipalities, and lists of CTes,
 * Condutores, NotasFiscais and Veiculos. Coded values such as Modal, TipoDeEmissao, TipoDoEmitente
 * and TipoDoTransportador are plain ints with no allowed set enforced here. Each NotaFiscal can
 * also hold UnidadesDeTransporte, so the data forms a three-level tree. Every list stays null
 * until assigned.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class MDFeDTO
	{
		public string Ambiente { get; set; }
		/// <summary>
		/// Stored as a plain string; nothing here parses it or checks it against the other members.
		/// </summary>
		public string ArquivoXml { get; set; }
		public List<CTe> CTes { get; set; }
		/// <summary>
		/// ChaveDeAcesso, CodigoDaUFDoEmitente, CodigoDoManifesto and DigitoVerificadorDoManifesto
		/// are separate strings; nothing here derives one from the others.
		/// </summary>
		public string ChaveDeAcesso { get; set; }
		public string Ciot { get; set; }
		/// <summary>
		/// The Cnpj and Cpf variants for the contratante and for the Ciot responsible party are all
		/// plain strings; nothing here requires exactly one of each pair.
		/// </summary>
		public string CnpjContratante { get; set; }
		public string CnpjResponsavelCiot { get; set; }
		public string CodigoAgendamentoPorto { get; set; }
		public string CodigoDaUFDoEmitente { get; set; }
		public string CodigoDoManifesto { get; set; }
		public List<Condutor> Condutores { get; set; }
		public string CpfContratante { get; set; }
		public string CpfResponsavelCiot { get; set; }
		public DateTime DataDeEmissao { get; set; }
		public string DigitoVerificadorDoManifesto { get; set; }
		public int IdEmpresa { get; set; }
		public int IdInscricaoEstadual { get; set; }
		public string InfoAdicionaisFisco { get; set; }
		public string InfoComplementaresContribuinte { get; set; }
		/// <summary>
		/// Both are object references that may be null when no such info was given.
		/// </summary>
		public ProdutoPredominante InfoProdutoPredominante { get; set; }
		public Seguro InfoSeguro { get; set; }
		public bool IsTransportadorTerceirizado { get; set; }
		public int Modal { get; set; }
		public int ModeloDoManifesto { get; set; }
		/// <summary>
		/// Origin and destination are full MunicipioDTO references, not ids, and either may be
		/// null.
		/// </summary>
		public MunicipioDTO MunicipioDeDestino { get; set; }
		public MunicipioDTO MunicipioDeOrigem { get; set; }
		public List<NotaFiscal> NotasFiscais { get; set; }
		public string NumeroDoManifesto { get; set; }
		public string NumeroProtocoloAutorizacao { get; set; }
		public string NumeroReciboSefaz { get; set; }
		public int ProcessoDeEmissao { get; set; }
		public string SerieDoManifesto { get; set; }
		/// <summary>
		/// All UF siglas are held in one string rather than a list.
		/// </summary>
		public string SiglasDasUFsDoPercurso { get; set; }
		/// <summary>
		/// A string, unlike the int-coded members of this class.
		/// </summary>
		public string SituacaoMDFe { get; set; }
		public byte[] TimeStamp { get; set; }
		public int TipoDeEmissao { get; set; }
		public int TipoDoEmitente { get; set; }
		public int TipoDoTransportador { get; set; }
		public List<Veiculo> Veiculos { get; set; }
		public string VersaoDoProcessoDeEmissao { get; set; }
		public string VersaoModal { get; set; }

		/// <summary>
		/// IdMDFe is nullable here, while Condutor, NotaFiscal and Veiculo hold it as a plain int.
		/// </summary>
		public class CTe
		{
			public int? IdMDFe { get; set; }
			public int IdCTe { get; set; }
		}

		/// <summary>
		/// Carries its own Id beside IdCondutor; nothing here stops two rows from sharing one
		/// IdCondutor.
		/// </summary>
		public class Condutor
		{
			public int IdMDFe { get; set; }
			public int Id { get; set; }
			public int IdCondutor { get; set; }
		}

		public class NotaFiscal
		{
			/// <summary>
			/// Each nota has its own MunicipioDeDescarga, apart from the manifest's
			/// MunicipioDeDestino.
			/// </summary>
			public MunicipioDTO MunicipioDeDescarga { get; set; }
			public List<UnidadeDeTransporte> UnidadesDeTransporte { get; set; }
			public string ChaveDeAcesso { get; set; }
			public string DescricaoProdutoPredominante { get; set; }
			public string GtinProdutoPredominante { get; set; }
			public int Id { get; set; }
			public int IdMDFe { get; set; }
			public string NcmProdutoPredominante { get; set; }
			public DateTime DataDeEmissao { get; set; }
			/// <summary>
			/// Both are nullable; nothing here enforces which one, if either, is set.
			/// </summary>
			public int? IdNotaFiscalDeEntrada { get; set; }
			public int? IdNotaFiscalDeSaida { get; set; }
			public string NumeroNotaFiscal { get; set; }
			/// <summary>
			/// Quantidade and QuantidadeProdutoPredominante are stored separately and are not
			/// compared here.
			/// </summary>
			public decimal Quantidade { get; set; }
			public decimal QuantidadeProdutoPredominante { get; set; }
			public string SerieNotaFiscal { get; set; }
			public decimal Valor { get; set; }

			/// <summary>
			/// Each unit carries IdMdfe and IdNotaFiscal back to both parents. The
			/// QuantidadeRateada values are not summed or checked against the nota's Quantidade
			/// here.
			/// </summary>
			public class UnidadeDeTransporte
			{
				public int Id { get; set; }
				public int IdMdfe { get; set; }
				public int IdNotaFiscal { get; set; }
				public string IdentificacaoDaUnidade { get; set; }
				public decimal QuantidadeRateada { get; set; }
				public int TipoDeUnidade { get; set; }
			}
		}

		/// <summary>
		/// Repeats the predominant-product fields that NotaFiscal also carries; nothing here keeps
		/// the two in agreement.
		/// </summary>
		public class ProdutoPredominante
		{
			public string CepCarregamento { get; set; }
			public string CepDescarregamento { get; set; }
			public string Descricao { get; set; }
			public string Gtin { get; set; }
			public string Ncm { get; set; }
			public int TipoDeCarga { get; set; }
		}

		public class Seguro
		{
			/// <summary>
			/// Both nested references may be null.
			/// </summary>
			public ResponsavelSeguro InfoResponsavel { get; set; }
			public Seguradora InfoSeguradora { get; set; }
			/// <summary>
			/// Averbacoes is a single string rather than a list.
			/// </summary>
			public string Averbacoes { get; set; }
			public string NumeroDaApolice { get; set; }

			public class ResponsavelSeguro
			{
				public string Cnpj { get; set; }
				public string Cpf { get; set; }
				public int TipoDeResponsavel { get; set; }
			}

			public class Seguradora
			{
				public string Cnpj { get; set; }
				/// <summary>
				/// IdSeguradora is nullable, so an insurer can be given by Cnpj and Nome alone.
				/// </summary>
				public int? IdSeguradora { get; set; }
				public string Nome { get; set; }
			}
		}

		public class Veiculo
		{
			public int IdMDFe { get; set; }
			public int Id { get; set; }
			/// <summary>
			/// Nullable, so a vehicle row may name no IdProprietario.
			/// </summary>
			public int? IdProprietario { get; set; }
			public int IdVeiculo { get; set; }
		}
	}
}
