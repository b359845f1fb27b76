/*
 * Declares the storage contract for PesagemDeIngredientesParaRacaoBO: reads by one id or an id
 * sequence, a save, and deletion by id.
 */
using Domain.Racoes;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IPesagemDeIngredientesParaRacaoRepository
    {
        PesagemDeIngredientesParaRacaoBO ConsultaPesagem(int idPesagem);
        List<PesagemDeIngredientesParaRacaoBO> ListaPesagens(IEnumerable<int> idsPesagens);
        void SalvaPesagem(PesagemDeIngredientesParaRacaoBO dosagem);
        void ExcluiPesagem(int idPesagem);
    }
}
