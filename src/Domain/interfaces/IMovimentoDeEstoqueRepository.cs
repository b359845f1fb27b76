/*
 * Contract for MovimentoDeEstoqueBO records, exposed as a queryable source and as lists. Lists are
 * keyed by origem string with one or many origin ids, or by local, items and a date range. Writes
 * take either BOs or MovimentoDeEstoqueDTO objects.
 */
using DataTransfer.DTO;
using Domain.Estoques;
using System.Collections.Generic;
using System.Linq;

namespace Domain.interfaces
{
    public interface IMovimentoDeEstoqueRepository
    {
        /// <summary>
        /// IQueryable property, so any query composed on it runs only when it is enumerated.
        /// </summary>
        IQueryable<MovimentoDeEstoqueBO> QueryMovimentos { get; }
        
        List<MovimentoDeEstoqueBO> ListaMovimentos(string origem, int idOrigem);
        List<MovimentoDeEstoqueBO> ListaMovimentos(string origem, IEnumerable<int> idsOrigens);
        List<MovimentoDeEstoqueBO> ListaMovimentos(int idLocal, List<int> idsItens, System.DateTime dataInicial, System.DateTime dataFinal);
        List<BalancoDeOrdemDeServicoDTO.Movimento> ListaMovimentosDeOrdemDeServico(int idOrdemDeServico);
        MovimentoDeEstoqueBO Consulta(int idMovimento);
        MovimentoDeEstoqueBO Consulta(string origem, int idOrigem);
        /// <summary>
        /// Returns DateTime?, so callers must handle a null result for the given locais and item.
        /// </summary>
        System.DateTime? ConsultaMenorDataDeReferencia(IEnumerable<int> idsLocais, int idItem);
        void SalvaMovimento(MovimentoDeEstoqueBO movimento);
        void SalvaMovimentos(IEnumerable<MovimentoDeEstoqueBO> movimentos);
        /// <summary>
        /// Only this DTO overload has a submitChanges flag; the collection overload below has none.
        /// </summary>
        void Salva(MovimentoDeEstoqueDTO movimento, bool submitChanges);
        void Salva(IEnumerable<MovimentoDeEstoqueDTO> movimentos);

        void ExcluiMovimento(int idMovimento);
        /// <summary>
        /// ExcluiMovimento and ExcluiMovimentos both declare a (string, IEnumerable&lt;int&gt;)
        /// overload with the same parameters.
        /// </summary>
        void ExcluiMovimento(string origem, IEnumerable<int> idsOrigens);
        void ExcluiMovimentos(IEnumerable<int> idsMovimentos);
        void ExcluiMovimentos(string origem, int idOrigem);
        void ExcluiMovimentos(string origem, IEnumerable<int> idsOrigens);
    }
}
