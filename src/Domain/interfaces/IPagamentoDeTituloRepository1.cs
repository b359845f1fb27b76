/*
 * Declares one listing of PagamentoDeTituloBO1 filtered by a business unit id and a
 * BasicPeriodoDTO period.
 */
using System.Collections.Generic;
using Domain.Financeiro;
using DataTransfer.DTO;

namespace Domain.interfaces
{
    public interface IPagamentoDeTituloRepository1
    {
        List<PagamentoDeTituloBO1> ListaPagamentos(int idUnidadeDeNegocio, BasicPeriodoDTO periodo);
    }
}
