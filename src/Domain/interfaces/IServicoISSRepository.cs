/*
 * Declares a parameterless CriaPool and a lookup of one ServicoISSBO by id.
 */
using Domain.Servicos;

namespace Domain.interfaces
{
    public interface IServicoISSRepository
    {
        void CriaPool();

        ServicoISSBO Consulta(int idServico);
    }
}
