/*
 * Holds a company's registration data, tax settings and electronic invoicing configuration, plus
 * its list of addresses. Each Endereco points back to its company through IdEmpresa and carries
 * independent role flags: billing, correspondence, delivery, invoicing and head office. As far as
 * this class is concerned, one address can serve several roles and several addresses can share a
 * role.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class EmpresaDTO
	{
		public bool Ativa { get; set; }
		public string AtividadePrincipal { get; set; }
		public string CnpjCpf { get; set; }
		public int CodigoRegimeTributario { get; set; }
		public bool ControlarComprasPorEmpenho { get; set; }
		public string CpfProdutorRural { get; set; }
		public string Email { get; set; }
		public List<Endereco> Enderecos { get; set; }
		public int Id { get; set; }
		/// <summary>
		/// Nullable; when set, it refers to another company by id.
		/// </summary>
		public int? IdEmpresaPrincipal { get; set; }
		public int? IdRegimeTributacaoMunicipal { get; set; }
		public string IncentivadorCultural { get; set; }
		public bool IsAmbienteDeProducaoNFSe { get; set; }
		/// <summary>
		/// IsFisica and IsJuridica are independent bools, and nothing here keeps exactly one of
		/// them true.
		/// </summary>
		public bool IsFisica { get; set; }
		public bool IsJuridica { get; set; }
		public bool IsPossuiIncentivoFiscalMunicipio { get; set; }
		public byte[] Logotipo { get; set; }
		public string MunicipioNFSe { get; set; }
		public string Natureza { get; set; }
		public int? NaturezaTributacaoMunicipal { get; set; }
		public string Nome { get; set; }
		public string NomeCertificadoNFe { get; set; }
		public string NumeroCertificadoCTe { get; set; }
		public string NumeroCertificadoNFSe { get; set; }
		public string NumeroGGN { get; set; }
		public string OptanteSimplesNacional { get; set; }
		public string RazaoSocial { get; set; }
		public string Rntrc { get; set; }
		public string SenhaWebServiceNFSe { get; set; }
		public string SerieNFServicos { get; set; }
		public string Telefone { get; set; }
		public byte[] TimeStamp { get; set; }
		public string UrlWebServiceHomologacaoNFSe { get; set; }
		public string UrlWebServiceNFSe { get; set; }

		public class Endereco
		{
			public string Bairro { get; set; }
			public string Cep { get; set; }
			/// <summary>
			/// The IBGE and TOM municipality codes are held side by side as strings, next to the
			/// numeric IdMunicipio.
			/// </summary>
			public string CodigoIbgeDoMunicipio { get; set; }
			public string CodigoTomDoMunicipio { get; set; }
			public string Complemento { get; set; }
			public int Id { get; set; }
			public int IdEmpresa { get; set; }
			public int IdMunicipio { get; set; }
			public string InscricaoEstadual { get; set; }
			public bool IsCobranca { get; set; }
			public bool IsCorrespondencia { get; set; }
			public bool IsEntrega { get; set; }
			public bool IsFaturamento { get; set; }
			public bool IsSede { get; set; }
			public string Logradouro { get; set; }
			public string NomeDoMunicipio { get; set; }
			/// <summary>
			/// This combined string is stored separately from NomeDoMunicipio and SiglaDoEstado,
			/// and nothing in this class rebuilds it when they change.
			/// </summary>
			public string NomeDoMunicipioESiglaDoEstado { get; set; }
			public string Numero { get; set; }
			public string Roteiro { get; set; }
			public string SiglaDoEstado { get; set; }
			/// <summary>
			/// Each address has its own timestamp bytes, separate from the company's.
			/// </summary>
			public byte[] TimeStamp { get; set; }
		}
	}
}
