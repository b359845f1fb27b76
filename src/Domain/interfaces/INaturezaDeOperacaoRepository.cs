/*
 * Contract for NaturezaDeOperacaoBO records: CriaPool, a full listing, and lookup, save and delete
 * by int id.
 */
using System.Collections.Generic;
using Domain.Vendas;

namespace Domain.interfaces
{
    public interface INaturezaDeOperacaoRepository
    {
        void CriaPool();
        NaturezaDeOperacaoBO Consulta(int idNatureza);
        List<NaturezaDeOperacaoBO> Lista();
        void Salva(NaturezaDeOperacaoBO natureza);
        void Exclui(int idNatureza);
    }
}
