/*
 * Declares the storage contract for OrdemDeServicoBO and its nested ApontamentoBO. Each has
 * parallel members under the query and change groups.
 */
using Domain.ControleAgricola;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IOrdemDeServicoRepository
    {
        // Consultas
        List<OrdemDeServicoBO> ListaOrdens(IEnumerable<int> idsOrdens);
        List<OrdemDeServicoBO.ApontamentoBO> ListaApontamentos(IEnumerable<int> idsApontamentos);
        OrdemDeServicoBO ConsultaOrdem(int idOrdem);
        OrdemDeServicoBO.ApontamentoBO ConsultaApontamento(int idApontamento);

        // Alterações
        void SalvaOrdem(OrdemDeServicoBO ordem);
        /// <summary>
        /// Apontamentos are saved by their own member, apart from SalvaOrdem.
        /// </summary>
        void SalvaApontamento(OrdemDeServicoBO.ApontamentoBO apontamento);
        void ExcluiOrdens(IEnumerable<int> idsOrdens);
        /// <summary>
        /// Apontamentos can be deleted by one id or by a sequence; orders have only the sequence
        /// form.
        /// </summary>
        void ExcluiApontamento(int idApontamento);
        void ExcluiApontamentos(IEnumerable<int> idsApontamentos);
    }
}
