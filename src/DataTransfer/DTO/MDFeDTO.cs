using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class MDFeDTO
	{
		public string Ambiente { get; set; }
		public string ArquivoXml { get; set; }
		public List<CTeDTO> CTes { get; set; }
		public string ChaveDeAcesso { get; set; }
		public string Ciot { get; set; }
		public string CnpjContratante { get; set; }
		public string CnpjResponsavelCiot { get; set; }
		public string CodigoAgendamentoPorto { get; set; }
		public string CodigoDaUFDoEmitente { get; set; }
		public string CodigoDoManifesto { get; set; }
		public List<CondutorDTO> Condutores { get; set; }
		public string CpfContratante { get; set; }
		public string CpfResponsavelCiot { get; set; }
		public DateTime DataDeEmissao { get; set; }
		public string DigitoVerificadorDoManifesto { get; set; }
		public int IdEmpresa { get; set; }
		public int IdInscricaoEstadual { get; set; }
		public string InfoAdicionaisFisco { get; set; }
		public string InfoComplementaresContribuinte { get; set; }
		public ProdutoPredominanteDTO InfoProdutoPredominante { get; set; }
		public SeguroDTO InfoSeguro { get; set; }
		public bool IsTransportadorTerceirizado { get; set; }
		public int Modal { get; set; }
		public int ModeloDoManifesto { get; set; }
		public MunicipioDTO MunicipioDeDestino { get; set; }
		public MunicipioDTO MunicipioDeOrigem { get; set; }
		public List<NotaFiscalDTO> NotasFiscais { get; set; }
		public string NumeroDoManifesto { get; set; }
		public string NumeroProtocoloAutorizacao { get; set; }
		public string NumeroReciboSefaz { get; set; }
		public int ProcessoDeEmissao { get; set; }
		public string SerieDoManifesto { get; set; }
		public string SiglasDasUFsDoPercurso { get; set; }
		public string SituacaoMDFe { get; set; }
		public byte[] TimeStamp { get; set; }
		public int TipoDeEmissao { get; set; }
		public int TipoDoEmitente { get; set; }
		public int TipoDoTransportador { get; set; }
		public List<VeiculoDTO> Veiculos { get; set; }
		public string VersaoDoProcessoDeEmissao { get; set; }
		public string VersaoModal { get; set; }

		public class CTeDTO
		{
			public object /*TODO */ IdMDFe { get; set; }
			public object /*TODO */ IdCTe { get; set; }
		}

		public class CondutorDTO
		{
			public object /*TODO */ IdMDFe { get; set; }
			public object /*TODO */ Id { get; set; }
			public object /*TODO */ IdCondutor { get; set; }
		}

		public class NotaFiscalDTO
		{
			public MunicipioDTO MunicipioDeDescarga { get; set; }
			public List<UnidadeDeTransporteDTO> UnidadesDeTransporte { get; set; }
			public object /*TODO */ ChaveDeAcesso { get; set; }
			public object /*TODO */ DescricaoProdutoPredominante { get; set; }
			public object /*TODO */ GtinProdutoPredominante { get; set; }
			public object /*TODO */ Id { get; set; }
			public object /*TODO */ IdMDFe { get; set; }
			public object /*TODO */ NcmProdutoPredominante { get; set; }
			public object /*TODO */ DataDeEmissao { get; set; }
			public object /*TODO */ IdNotaFiscalDeEntrada { get; set; }
			public object /*TODO */ IdNotaFiscalDeSaida { get; set; }
			public object /*TODO */ NumeroNotaFiscal { get; set; }
			public object /*TODO */ Quantidade { get; set; }
			public object /*TODO */ QuantidadeProdutoPredominante { get; set; }
			public object /*TODO */ SerieNotaFiscal { get; set; }
			public object /*TODO */ Valor { get; set; }

			public class UnidadeDeTransporteDTO
			{
				public object /*TODO */ Id { get; set; }
				public object /*TODO */ IdMdfe { get; set; }
				public object /*TODO */ IdNotaFiscal { get; set; }
				public object /*TODO */ IdentificacaoDaUnidade { get; set; }
				public object /*TODO */ QuantidadeRateada { get; set; }
				public object /*TODO */ TipoDeUnidade { get; set; }
			}
		}

		public class ProdutoPredominanteDTO
		{
			public object /*TODO */ CepCarregamento { get; set; }
			public object /*TODO */ CepDescarregamento { get; set; }
			public object /*TODO */ Descricao { get; set; }
			public object /*TODO */ Gtin { get; set; }
			public object /*TODO */ Ncm { get; set; }
			public object /*TODO */ TipoDeCarga { get; set; }
		}

		public class SeguroDTO
		{
			public ResponsavelSeguroDTO InfoResponsavel { get; set; }
			public SeguradoraDTO InfoSeguradora { get; set; }
			public object /*TODO */ Averbacoes { get; set; }
			public object /*TODO */ NumeroDaApolice { get; set; }

			public class ResponsavelSeguroDTO
			{
				public object /*TODO */ Cnpj { get; set; }
				public object /*TODO */ Cpf { get; set; }
				public object /*TODO */ TipoDeResponsavel { get; set; }
			}

			public class SeguradoraDTO
			{
				public object /*TODO */ Cnpj { get; set; }
				public object /*TODO */ IdSeguradora { get; set; }
				public object /*TODO */ Nome { get; set; }
			}
		}

		public class VeiculoDTO
		{
			public object /*TODO */ IdMDFe { get; set; }
			public object /*TODO */ Id { get; set; }
			public object /*TODO */ IdProprietario { get; set; }
			public object /*TODO */ IdVeiculo { get; set; }
		}
	}
}
