using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Documentos anexados a uma ordem de serviço de frotas; o nome do campo do formulário (PropertyName) identifica o tipo.</summary>
    public sealed class TipoDeAnexoDeOrdemDeServicoJMKVO
    {
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDePecasXml = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDePecasXml", "XML da NF de peças");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDePecasPdf = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDePecasPdf", "PDF da NF de peças");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDeServicosXml = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDeServicosXml", "XML da NF de serviços");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalDeServicosPdf = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalDeServicosPdf", "PDF da NF de serviços");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO NotaFiscalComplementar = new TipoDeAnexoDeOrdemDeServicoJMKVO("NotaFiscalComplementar", "NF complementar");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO RequisicaoDeServicosExternos = new TipoDeAnexoDeOrdemDeServicoJMKVO("RequisicaoDeServicosExternos", "requisição de serviços externos");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO AutorizacaoDeServico = new TipoDeAnexoDeOrdemDeServicoJMKVO("AutorizacaoDeServico", "autorização de serviço");
        public static readonly TipoDeAnexoDeOrdemDeServicoJMKVO BoletosBancarios = new TipoDeAnexoDeOrdemDeServicoJMKVO("BoletosBancarios", "boletos bancários");

        private static readonly List<TipoDeAnexoDeOrdemDeServicoJMKVO> todos = new List<TipoDeAnexoDeOrdemDeServicoJMKVO>
        {
            NotaFiscalDePecasXml, NotaFiscalDePecasPdf, NotaFiscalDeServicosXml, NotaFiscalDeServicosPdf,
            NotaFiscalComplementar, RequisicaoDeServicosExternos, AutorizacaoDeServico, BoletosBancarios
        };

        public string Nome { get; }
        public string Descricao { get; }

        private TipoDeAnexoDeOrdemDeServicoJMKVO(string nome, string descricao)
        {
            Nome = nome;
            Descricao = descricao;
        }

        public static TipoDeAnexoDeOrdemDeServicoJMKVO Tipo(string nome)
        {
            return todos.FirstOrDefault(t => t.Nome == nome);
        }
    }
}
