/*
 * Read-only contract listing CustoAAtivarDTO rows filtered by company, agricultural year, culture
 * and a BasicPeriodoDTO period.
 */
using DataTransfer.DTO;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface ICustoAAtivarReader
  {
    List<CustoAAtivarDTO> ListaCustosAAtivar(int idEmpresa, int idAnoAgricola, int idCultura, BasicPeriodoDTO periodo);
  }
}
