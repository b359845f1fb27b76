/*
 * Declares the contract for CoberturaBO grouped by pesagem vacinação: list those of one id, save a
 * batch, and delete by that id.
 */
namespace Domain.interfaces
{
    using System.Collections.Generic;
    using Domain.Pecuaria;

    public interface ICoberturaRepository
    {
        List<CoberturaBO> ListaCoberturasDaPesagemVacinacao(int idPesagemVacinacao);
        void SalvaCoberturas(IEnumerable<CoberturaBO> coberturas);
        void ExcluiCoberturasDaPesagemVacinacao(int idPesagemVacinacao);
    }
}
