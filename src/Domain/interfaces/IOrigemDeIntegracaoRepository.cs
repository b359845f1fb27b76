/*
 * Declares the storage contract for OrigemDeIntegracaoBO: a parameterless full listing, a lookup
 * keyed by client id, and a bulk save.
 */
using Domain.Compras;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IOrigemDeIntegracaoRepository
    {
        List<OrigemDeIntegracaoBO> ListaOrigens();
        OrigemDeIntegracaoBO ConsultaOrigemRelacionadaAoCliente(int idCliente);
        void SalvaOrigens(IEnumerable<OrigemDeIntegracaoBO> origens);
    }
}
