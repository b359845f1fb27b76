/*
 * Contract for LocalDeArmazenagemBO records. It includes a list of permitted local ids and a
 * permissions save path declared separately from SalvaLocal.
 */
using Domain.Estoques;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface ILocalDeArmazenagemRepository
    {
        List<LocalDeArmazenagemBO> ListaLocais();
        List<int> ListaIdsDosLocaisPermitidos();
        LocalDeArmazenagemBO ConsultaLocal(int idLocal);
        LocalDeArmazenagemBO ConsultaLocalSemUsarCache(int idLocal);
        void SalvaLocal(LocalDeArmazenagemBO local);
        void SalvaPermissoes(LocalDeArmazenagemBO local);
        void ExcluiLocal(int idLocal);
    }
}
