/*
 * Storage for ContaDeAdiantamentoBO: list, look up by id or by company and supplier, save, delete,
 * and read a decimal balance at a DateTime.
 */
using System;
using Domain.Financeiro;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IContaDeAdiantamentoRepository
  {
    List<ContaDeAdiantamentoBO> Lista();

    ContaDeAdiantamentoBO Consulta(int idConta);

    ContaDeAdiantamentoBO Consulta(int idEmpresa, int idFornecedor);

    decimal ConsultaSaldo(int idConta, DateTime data);

    void Salva(ContaDeAdiantamentoBO conta);

    void Exclui(int idConta);
  }
}
