/*
 * Storage for GrupoDeEstoqueBO that also exposes an IGrupoDeEstoqueCache, with a list, two by-id
 * lookups, save and delete.
 */
using System.Collections.Generic;
using Domain.Estoques;

namespace Domain.interfaces
{
  public interface IGrupoDeEstoqueRepository
  {
    IGrupoDeEstoqueCache Cache { get; }

    List<GrupoDeEstoqueBO> ListaGrupos();

    GrupoDeEstoqueBO ConsultaGrupo(int idGrupo);

    GrupoDeEstoqueBO ConsultaGrupoSemUsarCahe(int idGrupo);

    void SalvaGrupo(GrupoDeEstoqueBO grupo);

    void ExcluiGrupo(int idGrupo);
  }
}
