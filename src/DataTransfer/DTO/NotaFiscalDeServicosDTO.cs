/*
 * Describes a service invoice with a flat copy of client data: name, address, document numbers,
 * email and municipality codes. It also holds company name and CNPJ, RPS and batch numbers,
 * verification code and link, dates and totals. Impostos holds base, rate, due and withheld values
 * per tax. Itens holds quantity and unit value, Receitas splits the value among ledger accounts,
 * business units and contracts, and Reembolsos carries its own discount and net value. Impostos,
 * Itens and Receitas are typed as IList, while Reembolsos is a concrete List.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class NotaFiscalDeServicosDTO
	{
		public string BairroDoCliente { get; set; }
		/// <summary>
		/// BaseDeCalculoPersonalizada is only a flag, and the bases themselves live in each Imposto
		/// entry.
		/// </summary>
		public bool BaseDeCalculoPersonalizada { get; set; }
		public string CepDoCliente { get; set; }
		public string ChaveDeAcesso { get; set; }
		/// <summary>
		/// ClientePessoaJuridica is carried with separate CnpjCpf, Cnpj and Cpf strings, and
		/// nothing here keeps them consistent.
		/// </summary>
		public bool ClientePessoaJuridica { get; set; }
		public string CnpjCpfDoCliente { get; set; }
		public string CnpjDaEmpresa { get; set; }
		public string CnpjDoCliente { get; set; }
		public string CodigoCnae { get; set; }
		public string CodigoDeVerificacao { get; set; }
		public string CodigoDoIbgeDoMunicipioDePrestacao { get; set; }
		public string CodigoDoIbgeDoMunicipioDoCliente { get; set; }
		public string CodigoDoServicoISS { get; set; }
		public string CodigoMunicipalDoServico { get; set; }
		public string ComplementoDoEnderecoDoCliente { get; set; }
		public string CpfDoCliente { get; set; }
		public DateTime DataDeEmissao { get; set; }
		public DateTime? DataDeReferencia { get; set; }
		public DateTime? DataDeVencimento { get; set; }
		public DateTime? DataDoCancelamento { get; set; }
		public string DescricaoDoServicoISS { get; set; }
		public string DescricaoResumida { get; set; }
		public string DiscriminacaoDosServicos { get; set; }
		public string EmailDoCliente { get; set; }
		public string EnderecoDoCliente { get; set; }
		public string EstadoDoCliente { get; set; }
		/// <summary>
		/// IdAnoAgricola is a required int here, while it is nullable on NotaFiscalDeSaidaDTO.
		/// </summary>
		public int IdAnoAgricola { get; set; }
		public int? IdCfop { get; set; }
		public int IdCliente { get; set; }
		public int IdEmpresa { get; set; }
		public int? IdLoteDeRPS { get; set; }
		public int? IdRegimeTributacaoMunicipal { get; set; }
		public int? IdServicoISS { get; set; }
		public IList<Imposto> Impostos { get; set; }
		/// <summary>
		/// IncentivadorCultural and OptanteSimplesNacional are strings, not booleans.
		/// </summary>
		public string IncentivadorCultural { get; set; }
		public string InscricaoEstadualDoCliente { get; set; }
		public string InscricaoMunicipalDoCliente { get; set; }
		public IList<Item> Itens { get; set; }
		public string LinkNFSe { get; set; }
		public string ModoDeDescricaoDosServicos { get; set; }
		public string MunicipioDoCliente { get; set; }
		public int? NaturezaTributacaoMunicipal { get; set; }
		public string NomeDaEmpresa { get; set; }
		public string NomeDoCliente { get; set; }
		public string NomeDoMunicipioDePrestacao { get; set; }
		public string NomeFantasiaDoCliente { get; set; }
		/// <summary>
		/// NumeroDaNota is a plain int while NumeroDoRPS is nullable, so a note can be held without
		/// an RPS number.
		/// </summary>
		public int NumeroDaNota { get; set; }
		public string NumeroDoEnderecoDoCliente { get; set; }
		public int? NumeroDoRPS { get; set; }
		public string OptanteSimplesNacional { get; set; }
		public IList<Receita> Receitas { get; set; }
		public List<Reembolso> Reembolsos { get; set; }
		public string Serie { get; set; }
		public byte[] TimeStamp { get; set; }
		public decimal ValorDeducoes { get; set; }
		public decimal ValorDescontoCondicionado { get; set; }
		public decimal ValorDescontoIncondicionado { get; set; }
		public decimal ValorDoReembolso { get; set; }
		public decimal ValorImpostosRetidos { get; set; }
		public decimal ValorTotalDaNota { get; set; }
		public decimal ValorTotalDosServicos { get; set; }
		public decimal ValorTotalLiquido { get; set; }

		/// <summary>
		/// In one tax entry, ValorDevido, ValorRetido and ValorFormacaoDePreco are stored beside
		/// their bases, rates, retention percentage and minimum, and nothing here derives them.
		/// </summary>
		public class Imposto
		{
			public decimal Aliquota { get; set; }
			public decimal AliquotaFormacaoDePreco { get; set; }
			public int IdImposto { get; set; }
			public string NomeDoImposto { get; set; }
			public decimal PercentagemRetencao { get; set; }
			public string TipoDeNota { get; set; }
			public decimal ValorMinimoRetencao { get; set; }
			public decimal BaseDeCalculoDaRetencao { get; set; }
			public decimal BaseDeCalculoDoImposto { get; set; }
			public int Id { get; set; }
			public byte[] TimeStamp { get; set; }
			public decimal ValorDevido { get; set; }
			public decimal ValorRetido { get; set; }
			public decimal ValorFormacaoDePreco { get; set; }
		}

		/// <summary>
		/// Valor is stored beside Quantidade and ValorUnitario and is not computed from them here.
		/// </summary>
		public class Item
		{
			public string Descricao { get; set; }
			public int? IdContrato { get; set; }
			public int? IdFaturavel { get; set; }
			public int? IdServico { get; set; }
			public decimal Quantidade { get; set; }
			public string UnidadeDeMedida { get; set; }
			public decimal Valor { get; set; }
			public decimal ValorUnitario { get; set; }
			public int Id { get; set; }
			public byte[] TimeStamp { get; set; }
		}

		/// <summary>
		/// The account and business unit names and the contract number travel with their ids, so a
		/// reader need not look them up.
		/// </summary>
		public class Receita
		{
			public int IdContaContabil { get; set; }
			public int? IdContrato { get; set; }
			public int? IdUnidadeDeNegocio { get; set; }
			public string NomeDaContaContabil { get; set; }
			public string NomeDaUnidadeDeNegocio { get; set; }
			public string NumeroDoContrato { get; set; }
			public decimal Valor { get; set; }
			public int Id { get; set; }
		}

		/// <summary>
		/// Each reimbursement keeps its gross, discount and net values as separate fields.
		/// </summary>
		public class Reembolso
		{
			public string Descricao { get; set; }
			public decimal ValorDoReembolso { get; set; }
			public decimal ValorLiquido { get; set; }
			public int Id { get; set; }
			public int IdNota { get; set; }
			public decimal ValorDoDesconto { get; set; }
		}
	}
}
