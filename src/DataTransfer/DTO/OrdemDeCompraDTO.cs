/*
 * Describes a purchase order with its header, payment terms, three addresses, company and supplier
 * data, a foreign-currency document, items and installments. Currency fields carry the currency
 * id, name and symbol with current and net values and an exchange variation, all stored as given.
 * Items keep their requisition sources through OrigemDeItem rows.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class OrdemDeCompraDTO
	{
		/// <summary>
		/// Aprovar and the int Situacao are independent fields, and nothing here links the two.
		/// </summary>
		public bool Aprovar { get; set; }
		public string CondicaoDePagamento { get; set; }
		public string DadosBancarios { get; set; }
		public DateTime Data { get; set; }
		public decimal Desconto { get; set; }
		public DocumentoEmMoedaEstrangeiraDTO DocumentoEmMoedaEstrangeira { get; set; }
		/// <summary>
		/// Company and supplier are nested objects with names, documents and address fields, not
		/// just ids.
		/// </summary>
		public DadosDaEmpresa Empresa { get; set; }
		/// <summary>
		/// The collection, delivery and billing addresses share the Endereco type, and any of them
		/// may be null.
		/// </summary>
		public Endereco EnderecoDeCobranca { get; set; }
		public Endereco EnderecoDeEntrega { get; set; }
		public Endereco EnderecoDeFaturamento { get; set; }
		public string FormaDePagamento { get; set; }
		public DadosDoFornecedor Fornecedor { get; set; }
		public int Id { get; set; }
		public int? IdAnoAgricola { get; set; }
		public int? IdCliente { get; set; }
		public int? IdCultura { get; set; }
		public int? IdEmpenho { get; set; }
		/// <summary>
		/// IdMapa and IdOrdem are required ints held beside Id, and nothing here states how they
		/// relate.
		/// </summary>
		public int IdMapa { get; set; }
		public int IdMoeda { get; set; }
		public int IdOrdem { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public string InscricaoEstadual { get; set; }
		public bool IsContratoDeServicosInterno { get; set; }
		public List<Item> Itens { get; set; }
		public string NomeDaMoeda { get; set; }
		public string NumeroDoPedido { get; set; }
		public string Observacoes { get; set; }
		public List<Parcela> Parcelas { get; set; }
		public string PrazoDeEntrega { get; set; }
		public string Roteiro { get; set; }
		public string SimboloDaMoeda { get; set; }
		public int Situacao { get; set; }
		public string Tag1 { get; set; }
		public string TipoDeOrdem { get; set; }
		public string Titulo { get; set; }
		public decimal Total { get; set; }
		public decimal ValorAtualEmMoedaCorrente { get; set; }
		public decimal ValorDaVariacaoCambial { get; set; }
		public decimal ValorLiquidoEmMoedaCorrente { get; set; }
		/// <summary>
		/// VariacaoPercentualPermitida is only stored, and this type checks nothing against it.
		/// </summary>
		public decimal VariacaoPercentualPermitida { get; set; }

		public class DadosDaEmpresa
		{
			public int Id { get; set; }
			public string RazaoSocial { get; set; }
			public bool IsPessoaJuridica { get; set; }
			public string CnpjCpf { get; set; }
		}

		/// <summary>
		/// DadosDoFornecedor keeps Cpf and Cnpj as separate strings, while DadosDaEmpresa uses one
		/// CnpjCpf with IsPessoaJuridica.
		/// </summary>
		public class DadosDoFornecedor
		{
			public int Id { get; set; }
			public string Cpf { get; set; }
			public string Bairro { get; set; }
			public string NomeDoMunicipio { get; set; }
			public string Logradouro { get; set; }
			public string Nome { get; set; }
			public string Telefone { get; set; }
			public string Cnpj { get; set; }
			public string Email { get; set; }
			public string Cep { get; set; }
			public string SiglaDoEstado { get; set; }
		}

		public class Endereco
		{
			public string Bairro { get; set; }
			public string Cep { get; set; }
			public string Cidade { get; set; }
			public string Complemento { get; set; }
			public string Logradouro { get; set; }
			public string Estado { get; set; }
			public string Numero { get; set; }
		}

		/// <summary>
		/// IdItemDeEstoque and IdItemDeImobilizado are both nullable, so an item may name either or
		/// neither. PrecoUnitario is nullable, while the value and discount fields are not.
		/// </summary>
		public class Item
		{
			public List<OrigemDeItem> Origens { get; set; }
			public int Id { get; set; }
			public string Aplicacao { get; set; }
			public int? IdCultura { get; set; }
			public decimal Desconto { get; set; }
			public string Destino { get; set; }
			public string Especificacao { get; set; }
			public int? IdItemDeEstoque { get; set; }
			public int? IdItemDeImobilizado { get; set; }
			public int? IdOperacaoAgricola { get; set; }
			public int IdOrdem { get; set; }
			public int IdUnidadeDeMedida { get; set; }
			public string NomeDoItem { get; set; }
			public string Observacoes { get; set; }
			public decimal? PrecoUnitario { get; set; }
			public string Prioridade { get; set; }
			public decimal Quantidade { get; set; }
			public string Referencia { get; set; }
			public string ReferenciaAlternativa { get; set; }
			public decimal ValorBruto { get; set; }
			public decimal ValorDaCompra { get; set; }
			public decimal ValorNaoReembolsavel { get; set; }
			public decimal ValorRateioDesconto { get; set; }
			public decimal ValorUnitarioMedio { get; set; }
			public string CodigoDeFrota { get; set; }
			public string AbreviaturaDaUnidade { get; set; }
			public string DescricaoDeItemDeImobilizado { get; set; }
		}

		/// <summary>
		/// Each row names the requisition and the requisition item, and holds both Quantidade and
		/// QuantidadeRequisitada; nothing here checks one against the other.
		/// </summary>
		public class OrigemDeItem
		{
			public int Id { get; set; }
			public int IdItemDeOrdem { get; set; }
			public int IdItemDeRequisicao { get; set; }
			public decimal Quantidade { get; set; }
			public decimal QuantidadeRequisitada { get; set; }
			public int IdRequisicao { get; set; }
		}

		/// <summary>
		/// NumeroParcela is an int and MesDeReferencia is optional, while DataVencimento is
		/// non-nullable.
		/// </summary>
		public class Parcela
		{
			public int IdParcela { get; set; }
			public DateTime DataVencimento { get; set; }
			public DateTime? MesDeReferencia { get; set; }
			public int IdOrdemDeCompra { get; set; }
			public int NumeroParcela { get; set; }
			public decimal Valor { get; set; }
		}
	}
}
