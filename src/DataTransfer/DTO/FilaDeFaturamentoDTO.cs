/*
 * Packs a billing queue: the item rows, a list of billing requirements, and GenericoVO lookup
 * lists. Each text column on Item has a nullable int twin with the Key suffix, which pairs the
 * shown text with a key. The outer class holds one GenericoVO list for each of those twelve
 * columns.
 */
using System.Collections.Generic;
using Constants.VO;

namespace DataTransfer.DTO
{
	public class FilaDeFaturamentoDTO
	{
		public List<GenericoVO> CentrosDeCustos { get; set; }
		public List<GenericoVO> Clientes { get; set; }
		public List<GenericoVO> CnpjsDeFornecedores { get; set; }
		public List<GenericoVO> Departamentos { get; set; }
		public List<GenericoVO> Dotacoes { get; set; }
		public List<GenericoVO> Empresas { get; set; }
		public List<Item> Itens { get; set; }
		public List<GenericoVO> NomesDeFornecedores { get; set; }
		public List<GenericoVO> NotasDeEmpenho { get; set; }
		public List<GenericoVO> Origens { get; set; }
		public List<RequisitosParaFaturamentoDTO> RequisitosParaFaturamento { get; set; }
		public List<GenericoVO> Sacados { get; set; }
		public List<GenericoVO> Situacoes { get; set; }
		public List<GenericoVO> Unidades { get; set; }

		public class Item
		{
			public string CnpjDoFornecedor { get; set; }
			/// <summary>
			/// The nullable key is independent of its text: the key can be null while the text is
			/// still set, and the reverse.
			/// </summary>
			public int? CnpjDoFornecedorKey { get; set; }
			/// <summary>
			/// The four Exige flags are plain bools with no link in this class to
			/// RequisitosParaFaturamento.
			/// </summary>
			public bool ExigeAutorizacaoDeServico { get; set; }
			public bool ExigeNotaFiscalEmPdf { get; set; }
			public bool ExigeNotaFiscalEmXml { get; set; }
			public bool ExigeRequisicaoDeServicoExterno { get; set; }
			/// <summary>
			/// IdCliente is the only non-null id on Item; it sits beside the nullable
			/// NomeDoClienteKey, and nothing here requires the two to match.
			/// </summary>
			public int IdCliente { get; set; }
			public string NomeDaEmpresa { get; set; }
			public int? NomeDaEmpresaKey { get; set; }
			public string NomeDaUnidade { get; set; }
			public int? NomeDaUnidadeKey { get; set; }
			public string NomeDoCentroDeCustos { get; set; }
			public int? NomeDoCentroDeCustosKey { get; set; }
			public string NomeDoCliente { get; set; }
			public int? NomeDoClienteKey { get; set; }
			public string NomeDoDepartamento { get; set; }
			public int? NomeDoDepartamentoKey { get; set; }
			public string NomeDoFornecedor { get; set; }
			public int? NomeDoFornecedorKey { get; set; }
			public string NomeDoSacado { get; set; }
			public int? NomeDoSacadoKey { get; set; }
			public string NumeroDaDotacao { get; set; }
			public int? NumeroDaDotacaoKey { get; set; }
			public string NumeroDaNotaDeEmpenho { get; set; }
			public int? NumeroDaNotaDeEmpenhoKey { get; set; }
			public string Origem { get; set; }
			public int? OrigemKey { get; set; }
			public string Situacao { get; set; }
			public int? SituacaoKey { get; set; }
		}
	}
}
