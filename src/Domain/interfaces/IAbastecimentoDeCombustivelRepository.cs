/*
 * Declares the storage contract for AbastecimentoDeCombustivelBO objects: look one up by integer
 * id, save one, add a batch through IncluiAbastecimentos, and delete by id.
 */
namespace Domain.interfaces
{
    using Domain.Frota;
    using System.Collections.Generic;

    public interface IAbastecimentoDeCombustivelRepository
    {
        AbastecimentoDeCombustivelBO ConsultaAbastecimento(int idAbastecimento);
        void SalvaAbastecimento(AbastecimentoDeCombustivelBO abastecimento);
        void IncluiAbastecimentos(IEnumerable<AbastecimentoDeCombustivelBO> abastecimentos);
        void ExcluiAbastecimento(int idAbastecimento);
    }
}
