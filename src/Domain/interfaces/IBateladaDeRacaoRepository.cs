/*
 * Declares the contract for BateladaDeRacaoBO, reachable by id, by a list of ids, by an idPlano or
 * by a production date. CriaPool takes the same id list as ListaBateladas, and
 * SalvaBateladasDoPlano writes a whole List for one plan in a single call.
 */
namespace Domain.interfaces
{
    using Domain.Racoes;
    using System;
    using System.Collections.Generic;

    public interface IBateladaDeRacaoRepository
    {
        void CriaPool(IEnumerable<int> idsBateladas);
        BateladaDeRacaoBO ConsultaBatelada(int idBatelada);
        void SalvaBatelada(BateladaDeRacaoBO batelada);
        void SalvaBateladasDoPlano(int idPlano, List<BateladaDeRacaoBO> bateladas);
        List<BateladaDeRacaoBO> ListaBateladas(IEnumerable<int> idsBateladas);
        void ExcluiBateladas(IEnumerable<int> idsBateladas);
        List<BateladaDeRacaoBO> ListaBateladasDoPlano(int idPlano);
        List<BateladaDeRacaoBO> ListaBateladasDaData(DateTime dataDeProducao);
    }
}
