/*
 * Storage for CustoEstimadoDeProdutoAgricolaBO keyed by agricultural year and safra. CriaPool
 * takes that same pair, the lookup adds a product id, and saves are batch-only.
 */
using System;
using System.Collections.Generic;
using Domain.Graos;

namespace Domain.interfaces
{
  public interface ICustoEstimadoDeProdutoAgricolaRepository
  {
    void CriaPool(int idAnoAgricola, String safra);

    CustoEstimadoDeProdutoAgricolaBO ConsultaCusto(int idProduto, int idAnoAgricola, String safra);

    void SalvaCustos(IEnumerable<CustoEstimadoDeProdutoAgricolaBO> custos);

    List<CustoEstimadoDeProdutoAgricolaBO> ListaCustos(int idAnoAgricola, String safra);
  }
}
