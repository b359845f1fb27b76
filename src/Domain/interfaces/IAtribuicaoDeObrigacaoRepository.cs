/*
 * Declares the contract for AtribuicaoDeObrigacaoBO: list by its own ids or by obrigação ids
 * combined with cliente ids, and save one.
 */
namespace Domain.interfaces
{
    using Domain.Obrigacoes;
    using System.Collections.Generic;

    public interface IAtribuicaoDeObrigacaoRepository
    {
        List<AtribuicaoDeObrigacaoBO> Lista(IEnumerable<int> ids);
        List<AtribuicaoDeObrigacaoBO> Lista(IEnumerable<int> idsObrigacoes, IEnumerable<int> idsClientes);
        void Salva(AtribuicaoDeObrigacaoBO atribuicao);
    }
}
