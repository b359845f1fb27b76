/*
 * Eight fixed attachment types. Each one's Nome equals its field name and the form field name,
 * IdTipoDeDocumento runs from 1 to 8, and Descricao is a short lowercase label. Tipo turns a form
 * field name into its type by searching the private list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Documentos anexados a uma ordem de serviço de frotas; o nome do campo do formulário (PropertyName) identifica o tipo.</summary>
    public sealed class TipoDeAnexoDeOrdemDeServicoJMKVO
    {
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDePecasXml = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDePecasXml", 1, "XML da NF de peças");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDePecasPdf = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDePecasPdf", 2, "PDF da NF de peças");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDeServicosXml = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDeServicosXml", 3, "XML da NF de serviços");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDeServicosPdf = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDeServicosPdf", 4, "PDF da NF de serviços");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalComplementar = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalComplementar", 5, "NF complementar");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO RequisicaoDeServicosExternos = new TipoDeAnexoDeOrdemDeServicoJMKVO("RequisicaoDeServicosExternos", 6, "requisição de serviços externos");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO AutorizacaoDeServico = new TipoDeAnexoDeOrdemDeServicoJMKVO("AutorizacaoDeServico", 7, "autorização de serviço");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO BoletosBancarios = new TipoDeAnexoDeOrdemDeServicoJMKVO("BoletosBancarios", 8, "boletos bancários");

        /// <summary>
        /// Static fields initialize in textual order, so this list must stay after the eight
        /// instances or it would hold nulls and Tipo would fail on them.
        /// </summary>
        private static readonly List<TipoDeAnexoDeOrdemDeServicoJMKVO> todos = new List<TipoDeAnexoDeOrdemDeServicoJMKVO>
        {
            NotaFiscalDePecasXml, NotaFiscalDePecasPdf, NotaFiscalDeServicosXml, NotaFiscalDeServicosPdf,
            NotaFiscalComplementar, RequisicaoDeServicosExternos, AutorizacaoDeServico, BoletosBancarios
        };

        public string Nome { get; }

        /// <summary>Id do tipo de documento com que o anexo é arquivado.</summary>
        public int IdTipoDeDocumento { get; }

        public string Descricao { get; }

        private TipoDeAnexoDeOrdemDeServicoJMKVO(string nome, int idTipoDeDocumento, string descricao)
        {
            Nome = nome;
            IdTipoDeDocumento = idTipoDeDocumento;
            Descricao = descricao;
        }

        /// <summary>
        /// The == comparison is ordinal and case-sensitive: "NotaFiscalDePecasPdf" matches, but
        /// "notafiscaldepecaspdf" returns null. Null or unknown names also return null, so callers
        /// must handle that case.
        /// </summary>
        public static TipoDeAnexoDeOrdemDeServicoJMKVO Tipo(string nome)
        {
            return todos.FirstOrDefault(t => t.Nome == nome);
        }
    }
}
