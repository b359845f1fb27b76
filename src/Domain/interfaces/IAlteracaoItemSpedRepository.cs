namespace Domain.interfaces
{
    using Domain.Financeiro;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Declares the contract for AlteracaoItemSpedBO records: list those of one idItemDeEstoque or
    /// those between two dates, and save them one at a time.
    /// </summary>
    public interface IAlteracaoItemSpedRepository
    {
        List<AlteracaoItemSpedBO> ListaAlteracoes(int idItemDeEstoque);
        List<AlteracaoItemSpedBO> ListaAlteracoes(DateTime dataInicial, DateTime dataFinal);
        void Salva(AlteracaoItemSpedBO alteracao);
    }
}
