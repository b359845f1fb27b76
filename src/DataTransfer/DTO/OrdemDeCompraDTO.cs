using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class OrdemDeCompraDTO
	{
		public bool Aprovar { get; set; }
		public string CondicaoDePagamento { get; set; }
		public string DadosBancarios { get; set; }
		public DateTime Data { get; set; }
		public decimal Desconto { get; set; }
		public DocumentoEmMoedaEstrangeiraDTO DocumentoEmMoedaEstrangeira { get; set; }
		public DadosDaEmpresa Empresa { get; set; }
		public Endereco EnderecoDeCobranca { get; set; }
		public Endereco EnderecoDeEntrega { get; set; }
		public Endereco EnderecoDeFaturamento { get; set; }
		public string FormaDePagamento { get; set; }
		public DadosDoFornecedor Fornecedor { get; set; }
		public int? IdAnoAgricola { get; set; }
		public int? IdCliente { get; set; }
		public int? IdCultura { get; set; }
		public int? IdEmpenho { get; set; }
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
		public decimal VariacaoPercentualPermitida { get; set; }

		public class DadosDaEmpresa
		{
			public object /*TODO */ Id { get; set; }
			public object /*TODO */ RazaoSocial { get; set; }
			public object /*TODO */ IsPessoaJuridica { get; set; }
			public object /*TODO */ CnpjCpf { get; set; }
		}

		public class DadosDoFornecedor
		{
			public object /*TODO */ Id { get; set; }
			public object /*TODO */ Cpf { get; set; }
			public object /*TODO */ Bairro { get; set; }
			public object /*TODO */ NomeDoMunicipio { get; set; }
			public object /*TODO */ Logradouro { get; set; }
			public object /*TODO */ Nome { get; set; }
			public object /*TODO */ Telefone { get; set; }
			public object /*TODO */ Cnpj { get; set; }
			public object /*TODO */ Email { get; set; }
			public object /*TODO */ Cep { get; set; }
			public object /*TODO */ SiglaDoEstado { get; set; }
		}

		public class Endereco
		{
			public object /*TODO */ Bairro { get; set; }
			public object /*TODO */ Cep { get; set; }
			public object /*TODO */ Cidade { get; set; }
			public object /*TODO */ Complemento { get; set; }
			public object /*TODO */ Logradouro { get; set; }
			public object /*TODO */ Estado { get; set; }
			public object /*TODO */ Numero { get; set; }
		}

		public class Item
		{
			public List<OrigemDeItem> Origens { get; set; }
			public object /*TODO */ Id { get; set; }
			public object /*TODO */ Aplicacao { get; set; }
			public object /*TODO */ IdCultura { get; set; }
			public object /*TODO */ Desconto { get; set; }
			public object /*TODO */ Destino { get; set; }
			public object /*TODO */ Especificacao { get; set; }
			public object /*TODO */ IdItemDeEstoque { get; set; }
			public object /*TODO */ IdItemDeImobilizado { get; set; }
			public object /*TODO */ IdOperacaoAgricola { get; set; }
			public object /*TODO */ IdOrdem { get; set; }
			public object /*TODO */ IdUnidadeDeMedida { get; set; }
			public object /*TODO */ NomeDoItem { get; set; }
			public object /*TODO */ Observacoes { get; set; }
			public object /*TODO */ PrecoUnitario { get; set; }
			public object /*TODO */ Prioridade { get; set; }
			public object /*TODO */ Quantidade { get; set; }
			public object /*TODO */ Referencia { get; set; }
			public object /*TODO */ ReferenciaAlternativa { get; set; }
			public object /*TODO */ ValorBruto { get; set; }
			public object /*TODO */ ValorDaCompra { get; set; }
			public object /*TODO */ ValorNaoReembolsavel { get; set; }
			public object /*TODO */ ValorRateioDesconto { get; set; }
			public object /*TODO */ ValorUnitarioMedio { get; set; }
			public object /*TODO */ CodigoDeFrota { get; set; }
			public object /*TODO */ AbreviaturaDaUnidade { get; set; }
			public object /*TODO */ DescricaoDeItemDeImobilizado { get; set; }
		}

		public class OrigemDeItem
		{
			public object /*TODO */ Id { get; set; }
			public object /*TODO */ IdItemDeOrdem { get; set; }
			public object /*TODO */ IdItemDeRequisicao { get; set; }
			public object /*TODO */ Quantidade { get; set; }
			public object /*TODO */ QuantidadeRequisitada { get; set; }
			public object /*TODO */ IdRequisicao { get; set; }
		}

		public class Parcela
		{
			public object /*TODO */ IdParcela { get; set; }
			public object /*TODO */ DataVencimento { get; set; }
			public object /*TODO */ MesDeReferencia { get; set; }
			public object /*TODO */ IdOrdemDeCompra { get; set; }
			public object /*TODO */ NumeroParcela { get; set; }
			public object /*TODO */ Valor { get; set; }
		}
	}
}
