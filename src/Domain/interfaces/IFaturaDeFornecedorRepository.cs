/*
 * Storage for FaturaDeFornecedorBO, found through payable ids but saved and deleted by Guid. A
 * decimal total of the fatura's integrations is also keyed by that Guid.
 */
using System;
using System.Collections.Generic;
using Domain.Compras;

namespace Domain.interfaces
{
  public interface IFaturaDeFornecedorRepository
  {
    List<FaturaDeFornecedorBO> ListaFaturasDasContasAPagar(IEnumerable<int> idsContasAPagar);

    FaturaDeFornecedorBO ConsultaFaturaDaContaAPagar(int idContaAPagar);

    decimal ConsultaValorTotalDasIntegracoesDaFatura(Guid uidFatura);

    void Salva(FaturaDeFornecedorBO fatura);

    void Exclui(Guid uidFatura);
  }
}
