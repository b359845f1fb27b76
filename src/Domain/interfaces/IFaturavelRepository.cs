/*
 * Storage for FaturavelBO, listed by id, by related debit note, service note or fleet service
 * order, or by an origem string with origin ids. Besides BO saves, it takes DTO writes: a
 * FaturavelDTO save, a change of values and a purchase-invoice cancellation.
 */
using System;
using System.Collections.Generic;
using Domain.Vendas;
using Domain.Compras;
using DataTransfer.DTO;

namespace Domain.interfaces
{
  public interface IFaturavelRepository
  {
    List<FaturavelBO> Lista(IEnumerable<int> idsFaturaveis);

    List<FaturavelBO> ListaFaturaveisRelacionadosANotaDeDebito(int idNotaDeDebito);

    List<FaturavelBO> ListaFaturaveisRelacionadosANotaDeServicos(int idNotaDeServico);

    List<FaturavelBO> ListaFaturaveisRelacionadosAOrdemDeServicoFrotas(OrdemDeServicoFrotasBO ordemDeServico);

    List<FaturavelBO> ListaFaturaveisDasOrigens(String origem, IEnumerable<int> idsOrigens);

    FaturavelBO Consulta(int idFaturavel);

    void Salva(FaturavelBO faturavel);

    void Salva(IEnumerable<FaturavelBO> faturaveis);

    void SalvaFaturavel(FaturavelDTO faturavel);

    void Exclui(IEnumerable<int> ids);

    void AlteraValores(ValoresDeFaturavelDTO valores);

    void RegistraCancelamentoDeNotaFiscalDeCompra(NotaFiscalDeCompraDTO nota);
  }
}
