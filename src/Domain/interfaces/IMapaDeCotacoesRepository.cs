/*
 * Contract for MapaDeCotacoesBO records: full listing, plus lookup, save and delete by int map id.
 */
using Domain.Compras;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IMapaDeCotacoesRepository
    {
        List<MapaDeCotacoesBO> ListaMapas();
        MapaDeCotacoesBO ConsultaMapa(int idMapa);
        void SalvaMapa(MapaDeCotacoesBO mapa);
        void ExcluiMapa(int idMapa);
    }
}
