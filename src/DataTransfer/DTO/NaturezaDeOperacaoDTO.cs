/*
 * Holds the setup of an operation nature: optional tax rates and codes, descriptive text, behavior
 * flags and three nested lists. ParametroIbsCbs rows link a stock group or product to a tax
 * situation and class. RegraDeContabilizacao rows link a stock group or product to debit and
 * credit accounts, one pair for the operation value and one for the stock movement. Retencao rows
 * pair a name and percentage with a debit account and point back through IdNaturezaDeOperacao.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class NaturezaDeOperacaoDTO
	{
		/// <summary>
		/// Every rate is nullable, so a rate left unset stays distinct from an explicit zero.
		/// </summary>
		public decimal? AliquotaCofins { get; set; }
		public decimal? AliquotaCofinsSt { get; set; }
		public decimal? AliquotaIcms { get; set; }
		public decimal? AliquotaIcmsSt { get; set; }
		public decimal? AliquotaIpi { get; set; }
		public decimal? AliquotaPis { get; set; }
		public decimal? AliquotaPisSt { get; set; }
		public string CEnqIpi { get; set; }
		/// <summary>
		/// Cfop is an optional integer, while the Cst, Csosn and modality codes below are strings.
		/// </summary>
		public int? Cfop { get; set; }
		public string CodigoBeneficioFiscalUF { get; set; }
		public string Csosn { get; set; }
		public string CstCofins { get; set; }
		public string CstIcms { get; set; }
		public string CstIpi { get; set; }
		public string CstPis { get; set; }
		public string Descricao { get; set; }
		public int IdTipo { get; set; }
		public string InformacoesAdicionaisFisco { get; set; }
		/// <summary>
		/// The Is... flags are plain booleans and are false unless set.
		/// </summary>
		public bool IsAtiva { get; set; }
		public bool IsContabilizavel { get; set; }
		public bool IsContratoDeVendaObrigatorio { get; set; }
		public bool IsDevolucao { get; set; }
		public bool IsGerarContasAReceber { get; set; }
		public bool IsHabilitadoParaNFe { get; set; }
		public bool IsMovimentacaoDeEstoque { get; set; }
		public bool IsMovimentacaoDeMercadorias { get; set; }
		public string ModalidadeBcIcms { get; set; }
		public string ModalidadeBcIcmsSt { get; set; }
		public string Nome { get; set; }
		public List<ParametroIbsCbs> ParametrosIbsCbs { get; set; }
		public decimal? PercReducaoBcIcms { get; set; }
		public List<RegraDeContabilizacao> RegrasDeContabilizacao { get; set; }
		public List<Retencao> Retencoes { get; set; }
		public byte[] TimeStamp { get; set; }

		public class ParametroIbsCbs
		{
			public GrupoDeEstoqueDTO GrupoDeEstoque { get; set; }
			public ItemDeEstoqueDTO Produto { get; set; }
			public SituacaoTributariaDTO SituacaoTributaria { get; set; }
			public ClasseTributariaDTO ClasseTributaria { get; set; }
			public int Id { get; set; }
		}

		public class RegraDeContabilizacao
		{
			public GrupoDeEstoqueDTO GrupoDeEstoque { get; set; }
			public ItemDeEstoqueDTO Produto { get; set; }
			public ContaContabilDTO ContaDebitoDoValorDaOperacao { get; set; }
			public ContaContabilDTO ContaCreditoDoValorDaOperacao { get; set; }
			public ContaContabilDTO ContaDebitoMovEstoque { get; set; }
			public ContaContabilDTO ContaCreditoMovEstoque { get; set; }
			public int Id { get; set; }
		}

		public class Retencao
		{
			public ContaContabilDTO ContaDebito { get; set; }
			public int Id { get; set; }
			public string Nome { get; set; }
			public int IdNaturezaDeOperacao { get; set; }
			public decimal Percentagem { get; set; }
		}
	}
}
