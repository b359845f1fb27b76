/*
 * Declares storage for ContaCorrenteBO accounts: list all, the permitted ones, by account ids or
 * by company ids, look up by id, save and delete. A separate call returns only the permitted
 * account ids.
 */
using System.Collections.Generic;
using Domain.Financeiro;

namespace Domain.interfaces
{
  public interface IContaCorrenteRepository
  {
    List<int> ListaIdsDasContasCorrentesPermitidas();

    List<ContaCorrenteBO> ListaContas();

    List<ContaCorrenteBO> ListaContasPermitidas();

    List<ContaCorrenteBO> ListaContas(IEnumerable<int> idsContasCorrentes);

    List<ContaCorrenteBO> ListaContasDasEmpresas(IEnumerable<int> idsEmpresas);
    
    ContaCorrenteBO ConsultaConta(int idConta);

    ContaCorrenteBO ConsultaContaSemUsarCache(int idConta);

    void Salva(ContaCorrenteBO conta);

    void Exclui(int idConta);
  }
}
