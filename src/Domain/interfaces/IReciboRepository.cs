/*
 * Declares ReciboBO lookup by origin string plus origin id, with saves split between DTO and BO
 * forms, bulk insertion, and deletion by id.
 */
using Domain.Financeiro;
using DataTransfer.DTO;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IReciboRepository
    {
        ReciboBO ConsultaRecibo(string origem, int idOrigem);

        /// <summary>
        /// Takes the ReciboDTO form, whereas Salva takes a ReciboBO.
        /// </summary>
        void SalvaRecibo(ReciboDTO recibo);
        void IncluiRecibos(IEnumerable<ReciboBO> recibos);


        void Salva(ReciboBO recibo);
        void ExcluiRecibo(int id);
    }
}
