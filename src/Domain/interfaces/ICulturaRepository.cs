/*
 * Storage for CulturaBO: list, look up, save and delete by id, plus a CriaPool call with no
 * arguments.
 */
using System.Collections.Generic;
using Domain.ControleAgricola;

namespace Domain.interfaces
{
  public interface ICulturaRepository
  {
    void CriaPool();

    List<CulturaBO> Lista();

    CulturaBO Consulta(int idCultura);

    void Salva(CulturaBO cultura);

    void Exclui(int idCultura);
  }
}
