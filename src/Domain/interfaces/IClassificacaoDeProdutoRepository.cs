/*
 * Declares the contract for ClassificacaoDeProdutoBO: list by ids or by one pesagem, fetch one by
 * id, save one, and delete several by ids.
 */
namespace Domain.interfaces
{
    using Domain.Graos;
    using System.Collections.Generic;

    public interface IClassificacaoDeProdutoRepository
    {
        List<ClassificacaoDeProdutoBO> Lista(IEnumerable<int> idsClassificacoes);
        List<ClassificacaoDeProdutoBO> ListaClassificacoesDaPesagem(int idPesagem);
        ClassificacaoDeProdutoBO Consulta(int idClassificacao);
        void Salva(ClassificacaoDeProdutoBO classificacao);
        void Exclui(IEnumerable<int> idsClassificacoes);
    }
}
