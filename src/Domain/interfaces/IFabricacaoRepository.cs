/*
 * Storage for FabricacaoBO: look up by id, save one or a collection, and delete by id.
 */
using Domain.Estoques;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IFabricacaoRepository
  {
    FabricacaoBO ConsultaFabricacao(int idFabricacao);

    void SalvaFabricacao(FabricacaoBO fabricacao);

    void SalvaFabricacoes(IEnumerable<FabricacaoBO> fabricacoes);
    
    void ExcluiFabricacao(int idFabricacao);
  }
}
