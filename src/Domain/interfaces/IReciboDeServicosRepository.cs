/*
 * Declares the storage contract for ReciboDeServicosBO: listing by ids, a single lookup, single
 * and bulk saves, and deletion of one id.
 */
using Domain.Servicos;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IReciboDeServicosRepository
    {
        List<ReciboDeServicosBO> ListaRecibos(IEnumerable<int> idsRecibos);
        ReciboDeServicosBO ConsultaRecibo(int idRecibo);
        void SalvaRecibo(ReciboDeServicosBO recibo);
        void SalvaRecibos(IEnumerable<ReciboDeServicosBO> recibos);
        void ExcluiRecibo(int idRecibo);
    }
}
