/*
 * Closed set of output-invoice types: the private constructor allows only the two static
 * instances, and Tipo maps a stored id back to one of them, returning null for any id other than 1
 * or 2.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Tipos de nota fiscal de saída (NotaFiscalDeSaida.IdTipo): nota fiscal simples ou nota fiscal fatura (com duplicatas).</summary>
    public sealed class TipoDeNotaFiscalDeSaidaVO
    {
        public static readonly TipoDeNotaFiscalDeSaidaVO NotaFiscal = new TipoDeNotaFiscalDeSaidaVO(1);
        public static readonly TipoDeNotaFiscalDeSaidaVO NotaFiscalFatura = new TipoDeNotaFiscalDeSaidaVO(2);

        /// <summary>
        /// Declared after the instances because static fields initialize in textual order; placed
        /// earlier, it would hold nulls.
        /// </summary>
        private static readonly List<TipoDeNotaFiscalDeSaidaVO> todos = new List<TipoDeNotaFiscalDeSaidaVO> { NotaFiscal, NotaFiscalFatura };

        public int Id { get; }

        private TipoDeNotaFiscalDeSaidaVO(int id)
        {
            Id = id;
        }

        public static TipoDeNotaFiscalDeSaidaVO Tipo(int id)
        {
            return todos.FirstOrDefault(t => t.Id == id);
        }
    }
}
