/*
 * Storage for EquivalenciaFornecedorBO keyed by supplier id and classe. A single lookup also takes
 * a valor string, and the dictionary variant returns string-keyed entries for the same supplier
 * and classe.
 */
using System;
using System.Collections.Generic;
using Domain.Estoques;

namespace Domain.interfaces
{
  public interface IEquivalenciaFornecedorRepository
  {
    List<EquivalenciaFornecedorBO> ListaEquivalencias(int idFornecedor, String classe);
    
    EquivalenciaFornecedorBO ConsultaEquivalencia(int idFornecedor, String classe, String valor);

    Dictionary<String, EquivalenciaFornecedorBO> ListaEquivalenciasAsDictionary(int idFornecedor, String classe);
    
    void SalvaEquivalencia(EquivalenciaFornecedorBO equivalencia);
  }
}
