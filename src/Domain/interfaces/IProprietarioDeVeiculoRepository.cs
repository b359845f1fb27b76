/*
 * Declares the storage contract for ProprietarioDeVeiculoBO: a parameterless listing, lookup by
 * id, a save, and deletion of one id or an id sequence.
 */
using System.Collections.Generic;

using Domain.Vendas;

namespace Domain.interfaces
{
    public interface IProprietarioDeVeiculoRepository
    {
        List<ProprietarioDeVeiculoBO> ListaProprietarios();
        ProprietarioDeVeiculoBO ConsultaProprietario(int idProprietario);
        void SalvaProprietario(ProprietarioDeVeiculoBO proprietario);
        void ExcluiProprietario(int idProprietario);
        void ExcluiProprietarios(IEnumerable<int> idsProprietarios);
    }
}
