/*
 * Read-only contract for ModeloDeDocumentoBO, looked up by id or by document type and name.
 */
using Domain.Administracao;

namespace Domain.interfaces
{
    public interface IModeloDeDocumentoRepository
    {
        ModeloDeDocumentoBO Consulta(int idModelo);
        ModeloDeDocumentoBO Consulta(string tipoDeDocumento, string nome);
    }
}
