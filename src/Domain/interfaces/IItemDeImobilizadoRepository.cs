/*
 * Contract for ItemDeImobilizadoBO: CriaPool, a listing of active items, a listing per inscricao
 * estadual, lookup and save. No delete is declared.
 */
using Domain.Imobilizado;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IItemDeImobilizadoRepository
    {
        void CriaPool();
        List<ItemDeImobilizadoBO> ListaItensAtivos();
        List<ItemDeImobilizadoBO> ListaItensProprios(int idInscricaoEstadual);
        ItemDeImobilizadoBO Consulta(int idItem);
        /// <summary>
        /// Returns a plain int rather than int? for the given item id.
        /// </summary>
        int ConsultaUltimaLeituraDeHorimetroOdometro(int idItem);
        void Salva(ItemDeImobilizadoBO item);
    }
}
