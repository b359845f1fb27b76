/*
 * Closed set of SPED item types keyed by two-character string codes, 00 to 10 plus 99, each with a
 * display name. Tipo turns a stored code back into its instance, and the private constructor means
 * these twelve are the only values.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Tipo do item no SPED Fiscal (registro 0200, campo TIPO_ITEM).</summary>
    public sealed class TipoSpedDeProdutoVO
    {
        public static readonly TipoSpedDeProdutoVO MercadoriaParaRevenda = new TipoSpedDeProdutoVO("00", "Mercadoria para Revenda");
        public static readonly TipoSpedDeProdutoVO MateriaPrima = new TipoSpedDeProdutoVO("01", "Matéria-prima");
        public static readonly TipoSpedDeProdutoVO Embalagem = new TipoSpedDeProdutoVO("02", "Embalagem");
        public static readonly TipoSpedDeProdutoVO ProdutoEmProcesso = new TipoSpedDeProdutoVO("03", "Produto em Processo");
        public static readonly TipoSpedDeProdutoVO ProdutoAcabado = new TipoSpedDeProdutoVO("04", "Produto Acabado");
        public static readonly TipoSpedDeProdutoVO Subproduto = new TipoSpedDeProdutoVO("05", "Subproduto");
        public static readonly TipoSpedDeProdutoVO ProdutoIntermediario = new TipoSpedDeProdutoVO("06", "Produto Intermediário");
        public static readonly TipoSpedDeProdutoVO MaterialDeUsoEConsumo = new TipoSpedDeProdutoVO("07", "Material de Uso e Consumo");
        public static readonly TipoSpedDeProdutoVO AtivoImobilizado = new TipoSpedDeProdutoVO("08", "Ativo Imobilizado");
        public static readonly TipoSpedDeProdutoVO Servicos = new TipoSpedDeProdutoVO("09", "Serviços");
        public static readonly TipoSpedDeProdutoVO OutrosInsumos = new TipoSpedDeProdutoVO("10", "Outros insumos");
        public static readonly TipoSpedDeProdutoVO Outras = new TipoSpedDeProdutoVO("99", "Outras");

        /// <summary>
        /// Placed after the twelve instances because static fields initialize in textual order; any
        /// new type must also be added here for Tipo to find it.
        /// </summary>
        private static readonly List<TipoSpedDeProdutoVO> todos = new List<TipoSpedDeProdutoVO>
        {
            MercadoriaParaRevenda, MateriaPrima, Embalagem, ProdutoEmProcesso, ProdutoAcabado, Subproduto,
            ProdutoIntermediario, MaterialDeUsoEConsumo, AtivoImobilizado, Servicos, OutrosInsumos, Outras
        };

        /// <summary>
        /// Kept as a string, so codes like "04" keep their leading zero and must be passed in that
        /// form.
        /// </summary>
        public string Codigo { get; }
        public string Nome { get; }

        private TipoSpedDeProdutoVO(string codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }

        public static TipoSpedDeProdutoVO Tipo(string codigo)
        {
            // Null, empty or blank input returns null before the search, so the Trim below never
            // runs on null.
            if (string.IsNullOrWhiteSpace(codigo)) return null;
            // Only surrounding spaces are removed and the match is exact: " 04 " finds
            // ProdutoAcabado, but "4" finds nothing and returns null.
            return todos.FirstOrDefault(t => t.Codigo == codigo.Trim());
        }
    }
}
