/*
 * Six fixed document types with codes 1 to 6 and display names, from invoice to others. The Tipos
 * list exposes all six in code order for selection or lookup by callers, since the class has no
 * lookup of its own.
 */
using System.Collections.Generic;

namespace Constants.VO
{
    /// <summary>Tipos de documento do LCDPR (registro Q100, campo TIPO_DOC).</summary>
    public sealed class TipoDeDocumentoLCDPRVO
    {
        public static readonly TipoDeDocumentoLCDPRVO NotaFiscal = new TipoDeDocumentoLCDPRVO(1, "Nota fiscal");
        public static readonly TipoDeDocumentoLCDPRVO Fatura = new TipoDeDocumentoLCDPRVO(2, "Fatura");
        public static readonly TipoDeDocumentoLCDPRVO Recibo = new TipoDeDocumentoLCDPRVO(3, "Recibo");
        public static readonly TipoDeDocumentoLCDPRVO Contrato = new TipoDeDocumentoLCDPRVO(4, "Contrato");
        public static readonly TipoDeDocumentoLCDPRVO FolhaPgto = new TipoDeDocumentoLCDPRVO(5, "Folha de pagamento");
        public static readonly TipoDeDocumentoLCDPRVO Outros = new TipoDeDocumentoLCDPRVO(6, "Outros");

        /// <summary>
        /// This list must stay below the six fields, because static initializers run top to bottom
        /// and an earlier position would fill it with nulls.
        /// </summary>
        public static readonly IReadOnlyList<TipoDeDocumentoLCDPRVO> Tipos = new List<TipoDeDocumentoLCDPRVO> { NotaFiscal, Fatura, Recibo, Contrato, FolhaPgto, Outros };

        public int Codigo { get; }
        public string Nome { get; }

        private TipoDeDocumentoLCDPRVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }
    }
}
