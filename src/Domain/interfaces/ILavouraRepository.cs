/*
 * Contract for LavouraBO records, found by lavoura id or by centro de custos id, singly or in
 * sets, with single and bulk save.
 */
using Domain.PlanejamentoAgricola;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface ILavouraRepository
    {
        void CriaPool();
        List<LavouraBO> ListaLavouras(IEnumerable<int> idsLavouras);
        List<LavouraBO> ListaLavourasDosCentrosDeCustos(IEnumerable<int> idsCentrosDeCustos);
        LavouraBO Consulta(int idLavoura);
        LavouraBO ConsultaLavouraPeloCentroDeCustos(int idCentroDeCustos);
        void Salva(LavouraBO lavoura);
        void Salva(IEnumerable<LavouraBO> lavouras);
    }
}
