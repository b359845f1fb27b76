/*
 * Storage for FaturaBO. A fatura is found by id, by debit note, by service invoice, by outbound
 * invoice (returned as a list), or by state registration and an emission date range filtered by
 * NFe situations. It also lists retention DTOs for a receivable or a financial movement, and saves
 * or deletes faturas.
 */
using System;
using System.Collections.Generic;
using Domain.Vendas;
using DataTransfer.DTO;

namespace Domain.interfaces
{
  public interface IFaturaRepository
  {
    FaturaBO ConsultaFatura(int idFatura);

    FaturaBO ConsultaFaturaDeNotaDeDebito(int idNotaDeDebito);

    List<FaturaBO> ListaFaturasDeNotaFiscalDeSaida(int idNota);

    FaturaBO ConsultaFaturaDeNotaFiscalDeServicos(int idNota);

    List<FaturaBO> ListaFaturas(IEnumerable<int> idsFaturas);

    List<FaturaBO> ListaFaturasDeNotasFiscais(int idInscricaoEstadual, DateTime dataDeEmissaoInicial, DateTime dataDeEmissaoFinal, IEnumerable<String> situacoesNFes);

    List<RetencaoEmRecebimentoDeTituloDTO> ListaRetencoesDeContaAReceber(int idContaAReceber);

    List<RetencaoEmRecebimentoDeTituloDTO> ListaRetencoesDeMovimentacaoFinanceira(int idMovimentacaoFinanceira);

    void SalvaFatura(FaturaBO fatura);

    void SalvaFaturas(IEnumerable<FaturaBO> faturas);

    void ExcluiFatura(int idFatura);
  }
}
