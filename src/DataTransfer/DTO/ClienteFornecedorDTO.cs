/*
 * Party record shared by clients, suppliers and employees: identity and address, role flags,
 * per-role account ids, rebate and protest settings, bank accounts, Pix data and category ids. It
 * carries data only; lists and nested objects stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ClienteFornecedorDTO
	{
		public bool Ativo { get; set; }
		public string Bairro { get; set; }
		public string Cep { get; set; }
		public string Cnpj { get; set; }
		public string Complemento { get; set; }
		/// <summary>
		/// Each entry has its own Id and TimeStamp, apart from the parent's.
		/// </summary>
		public List<ContaCorrente> ContasCorrentes { get; set; }
		public string Cpf { get; set; }
		public DadosPixDTO DadosPix { get; set; }
		public DateTime? DataDaUltimaRevisao { get; set; }
		public int DiasProtesto { get; set; }
		public string Email { get; set; }
		public string EmailNFe { get; set; }
		public string EmailNotificacaoPagamentos { get; set; }
		public string Fax { get; set; }
		public string FormaDeCobranca { get; set; }
		public string FormaDeLancamentoDosRebates { get; set; }
		public int Id { get; set; }
		/// <summary>
		/// A separate nullable account per role; nothing here ties these ids to the Is* flags.
		/// </summary>
		public int? IdContaCliente { get; set; }
		public int? IdContaDeReceita { get; set; }
		public int? IdContaFornecedor { get; set; }
		public int? IdContaFuncionario { get; set; }
		public int? IdModeloNFServicos { get; set; }
		public int IdMunicipio { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public List<int> IdsCategorias { get; set; }
		public string InscricaoEstadual { get; set; }
		public string InscricaoMunicipal { get; set; }
		public string InscricaoSuframa { get; set; }
		/// <summary>
		/// Roles are independent flags, so one record can be client, supplier and employee at once.
		/// </summary>
		public bool IsCliente { get; set; }
		public bool IsEnvioAutomaticoNFSe { get; set; }
		public bool IsFornecedor { get; set; }
		public bool IsFuncionario { get; set; }
		public bool IsProtestar { get; set; }
		/// <summary>
		/// Cnpj and Cpf both exist beside Juridica; nothing here picks one.
		/// </summary>
		public bool Juridica { get; set; }
		public string Logradouro { get; set; }
		public string Nome { get; set; }
		public string NomeFantasia { get; set; }
		public string Numero { get; set; }
		public PaisDTO Pais { get; set; }
		public decimal PercentagemDeRebateMateriais { get; set; }
		public decimal PercentagemDeRebateServicos { get; set; }
		public string Rg { get; set; }
		public decimal TaxaDeAdministracao { get; set; }
		public string Telefone { get; set; }
		public string Telefone1 { get; set; }
		public string Telefone2 { get; set; }
		public byte[] TimeStamp { get; set; }

		public class ContaCorrente
		{
			public string CodigoDaAgencia { get; set; }
			public int Id { get; set; }
			public int IdBanco { get; set; }
			public string NomeDoFavorecido { get; set; }
			public string NumeroDaConta { get; set; }
			public string Operacao { get; set; }
			public byte[] TimeStamp { get; set; }
			public string TipoDeConta { get; set; }
			public string Variacao { get; set; }
		}

		/// <summary>
		/// Pix key, with its type as text and an optional bank.
		/// </summary>
		public class DadosPixDTO
		{
			public string Chave { get; set; }
			public int? IdBanco { get; set; }
			public string TipoDeChave { get; set; }
		}

		/// <summary>
		/// Separate from CTeDTO.PaisDTO despite the identical shape, so values must be copied
		/// between them field by field.
		/// </summary>
		public class PaisDTO
		{
			public string CodigoIso { get; set; }
		}
	}
}
