using System.Collections.Generic;
using System.Linq;
using Constants.VO;

namespace Constants
{
    public static class Constants
    {
        /// <summary>Bancos com suporte à geração de arquivos de pagamentos (CNAB 240).</summary>
        public static class Bancos
        {
            public static readonly BancoVO BancoDoBrasil = new BancoVO("001", 84, 42);
            public static readonly BancoVO Bradesco = new BancoVO("237", 89, 45);
            public static readonly BancoVO Itau = new BancoVO("341", 80, 30);

            private static readonly List<BancoVO> todos = new List<BancoVO> { BancoDoBrasil, Bradesco, Itau };

            /// <summary>Banco de código <paramref name="codigo"/>, ou null se o banco não tem suporte.</summary>
            public static BancoVO Banco(string codigo)
            {
                if (string.IsNullOrWhiteSpace(codigo)) return null;
                return todos.FirstOrDefault(b => b.Codigo == codigo.Trim());
            }
        }

        public static class FormasDeCobranca
        {
            public static readonly IReadOnlyList<string> Opcoes = new List<string>
            {
                "Boleto", "Boleto instr. cart.", "Depósito", "Pix", "Cheque", "Dinheiro"
            };
        }

        public static class FormasDeLancamentoDeRebates
        {
            public const string Desconto = "Desconto";
            public const string Faturamento = "Faturamento";
        }

        public static class FormasDeRemuneracaoDeServicos
        {
            public static readonly IReadOnlyList<string> FormasComValorFixo = new List<string> { "Valor fixo", "Valor fixo mensal" };
        }

        public static class NomeDeImposto
        {
            /// <summary>Impostos que podem ser retidos na fonte numa nota fiscal de fornecedor.</summary>
            public static readonly IReadOnlyList<string> NomesDeImpostosComRetencao = new List<string> { "IRPJ", "PIS", "COFINS", "CSLL", "ISS", "INSS" };
        }

        public static class OperacoesInclusaoAlteracaoExclusao
        {
            public static readonly IReadOnlyList<string> operacoes = new List<string> { "INCLUSAO", "ALTERACAO", "EXCLUSAO" };
        }

        public class OrigemDeContaAPagar
        {
            /// <summary>Origem da conta a pagar de um imposto retido na fonte ("Retenção IR", "Retenção PIS", ...).</summary>
            public string OrigemPorNomeDeImpostoRetido(string nomeDoImposto)
            {
                return "Retenção " + (nomeDoImposto == "IRPJ" ? "IR" : nomeDoImposto);
            }
        }

        public static class OrigensDeLancamentosContabeis
        {
            private static readonly List<string> origensQueRequeremImovelRural = new List<string>
            {
                "ContasAPagar", "NotaFiscalDeFornecedor", "ContasAReceber", "Fatura", "Nota Fiscal de Saída"
            };

            /// <summary>Verdadeiro para as origens de lançamento cujas contas de resultado do IRPF exigem o imóvel rural.</summary>
            public static bool RequerImovelRural(string origem)
            {
                return origensQueRequeremImovelRural.Contains(origem);
            }
        }

        /// <summary>Origens de conhecimentos de transporte (ConhecimentoDeTransporte.Origem) e a origem do lançamento contábil do frete.</summary>
        public static class OrigensDeFretes
        {
            public const string NotaFiscalDeCompra = "NotaFiscalDeCompra";
            public const string Romaneio = "Romaneio";

            /// <summary>Origem do lançamento contábil do frete: "FreteDeGraos" para fretes de romaneios, "FreteDeCompra" para os demais.</summary>
            public static string OrigemDeLancamentoContabil(string origemDoFrete)
            {
                return origemDoFrete == Romaneio ? "FreteDeGraos" : "FreteDeCompra";
            }
        }

        public static class PeriodicidadeDeObrigacao
        {
            public static readonly IReadOnlyList<string> PeriodicidadesDeIncrementoDiario = new List<string> { "Diária", "Semanal" };
            public static readonly IReadOnlyList<string> PeriodicidadesDeIncrementoMensal = new List<string> { "Mensal", "Bimestral", "Trimestral", "Semestral", "Anual" };
        }

        public static class TipoDeContratoDeVendaDeGraos
        {
            public const string PrecoFixo = "Preço fixo";
            public const string PrecoAFixar = "Preço a fixar";
        }
    }
}
