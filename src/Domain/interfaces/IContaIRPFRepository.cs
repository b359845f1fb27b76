/*
 * Storage for ContaIRPFBO: lookups by id or by a parameter-name string, single and batch saves,
 * delete, and two integer queries for the highest grau and highest codigo reduzido.
 */
using System;
using System.Collections.Generic;
using Domain.IRPF;

namespace Domain.interfaces
{
  public interface IContaIRPFRepository
  {
    List<ContaIRPFBO> ListaContas();
    
    ContaIRPFBO ConsultaConta(int idConta);

    ContaIRPFBO ConsultaContaSemUsarCache(int idConta);

    ContaIRPFBO ConsultaContaParametrizada(String nomeDoParametro);

    int ConsultaMaiorGrau();

    int ConsultaMaiorCodigoReduzido();

    void Salva(ContaIRPFBO conta);

    void Salva(IEnumerable<ContaIRPFBO> contas);

    void Exclui(int idConta);
  }
}
