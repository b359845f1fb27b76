/*
 * Declares the storage contract for RecebimentoDeTituloBO: an int query named for the latest id,
 * listings by title or movement, a single lookup, and single or bulk saves.
 */
using System.Collections.Generic;

using Domain.Financeiro;

namespace Domain.interfaces
{
    public interface IRecebimentoDeTituloRepository
    {
        /// <summary>
        /// Takes no arguments and returns a plain int, so a null result is not available to mark
        /// the case of no rows.
        /// </summary>
        int ConsultaIdDoUltimoRecebimento();
        List<RecebimentoDeTituloBO> ListaRecebimentosDoTitulo(int idContaAReceber);
        List<RecebimentoDeTituloBO> ListaRecebimentosDosTitulos(IEnumerable<int> idsContasAReceber);
        List<RecebimentoDeTituloBO> ListaRecebimentosDaMovimentacao(int idMovimentacaoFinanceira);
        RecebimentoDeTituloBO ConsultaRecebimento(int idRecebimento);
        void SalvaRecebimento(RecebimentoDeTituloBO recebimento);
        void SalvaRecebimentos(IEnumerable<RecebimentoDeTituloBO> recebimentos);
    }
}
