/*
 * Read-only view of GrupoDeEstoqueBO records, both as a list and as a dictionary keyed by int.
 */
using System.Collections.Generic;
using Domain.Estoques;

namespace Domain.interfaces
{
  public interface IGrupoDeEstoqueCache
  {
    List<GrupoDeEstoqueBO> Grupos { get; }

    Dictionary<int, GrupoDeEstoqueBO> GruposPorId { get; }
  }
}
