/*
 * Declares the persistence contract for ImovelRuralBO records: lookup by int id, a full listing, a
 * listing per inscricao estadual, saving one record and deleting a set of ids.
 */
using Domain.Imobilizado;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IImovelRuralRepository
    {
        void CriaPool();
        ImovelRuralBO ConsultaImovel(int idImovel);
        List<ImovelRuralBO> ListaImoveis();
        List<ImovelRuralBO> ListaImoveisDaInscricao(int idInscricaoEstadual);
        void SalvaImovel(ImovelRuralBO imovel);
        void ExcluiImoveis(IEnumerable<int> idsImoveis);
    }
}
