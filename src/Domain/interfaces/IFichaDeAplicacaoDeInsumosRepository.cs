/*
 * Storage for FichaDeAplicacaoDeInsumosBO. A ficha is found by id, by year, farm, storage location
 * and date, or by an application id it contains. A nested Aplicacao is fetched by Guid, and saves
 * take one ficha or many.
 */
using System;
using Domain.ControleAgricola;
using System.Collections.Generic;
using Domain.Graos;
using DataTransfer.DTO;

namespace Domain.interfaces
{
  public interface IFichaDeAplicacaoDeInsumosRepository
  {
    FichaDeAplicacaoDeInsumosBO ConsultaFicha(int idFicha);

    FichaDeAplicacaoDeInsumosBO ConsultaFicha(int idAnoAgricola, int idFazenda, int idLocalDeArmazenagem, DateTime dataDeAplicacao);

    FichaDeAplicacaoDeInsumosBO ConsultaFichaQueContemAAplicacao(int idAplicacao);

    FichaDeAplicacaoDeInsumosBO.Aplicacao ConsultaAplicacao(Guid uidAplicacao);

    void SalvaFicha(FichaDeAplicacaoDeInsumosBO ficha);

    void SalvaFichas(IEnumerable<FichaDeAplicacaoDeInsumosBO> fichas);
  }
}
