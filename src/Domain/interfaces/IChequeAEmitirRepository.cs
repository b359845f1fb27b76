/*
 * Declares fetch and save of one ChequeAEmitirBO and deletion of several by ids.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;
    using System.Collections.Generic;

    public interface IChequeAEmitirRepository
    {
        ChequeAEmitirBO Consulta(int idChequeAEmitir);
        void Salva(ChequeAEmitirBO chequeAEmitir);
        void Exclui(IEnumerable<int> idsChequesAEmitir);
    }
}
