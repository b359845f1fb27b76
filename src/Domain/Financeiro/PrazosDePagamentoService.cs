/*
 * Turns either an amount or a payment-method text into a list of installments with days and
 * percentage. The band list is read from the repository on first use and kept for the life of the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Financeiro
{
  using DataTransfer.DTO;
  using Infra.TypeExtension;
  using service;

  public class PrazosDePagamentoService : BasicService
  {
    List<FaixaDePrazoDePagamentoBO> faixasDePrazos;
    private List<FaixaDePrazoDePagamentoBO> FaixasDePrazos
    {
      get
      {
        if (this.faixasDePrazos != null)
          return this.faixasDePrazos;

        this.faixasDePrazos = this.repositorio.FaixasDePrazosDePagamento.Lista();
        return faixasDePrazos;
      }
    }

    public PrazosDePagamentoService(Domain.interfaces.IRepositorio repositorio)
    {
      this.repositorio = repositorio;
    }

    /// <summary>
    /// Picks the band with the smallest ceiling not below the amount: with ceilings 1000 and 5000,
    /// 1200 uses the 5000 band and 6000 returns null.
    /// </summary>
    public List<PrazoDePagamentoDTO> CalculaPrazos(decimal valorAPagar)
    {
      FaixaDePrazoDePagamentoBO faixaDePrazo = this.FaixasDePrazos
        .Where(f => f.ValorLimite >= valorAPagar)
        .OrderBy(f => f.ValorLimite)
        .FirstOrDefault();

      if (faixaDePrazo == null)
        return null;

      List<PrazoDePagamentoDTO> prazos = new List<PrazoDePagamentoDTO>();
      foreach(FaixaDePrazoDePagamentoBO.Prazo p in faixaDePrazo.Prazos)
      {
        PrazoDePagamentoDTO pDTO = new PrazoDePagamentoDTO()
        {
          Dias = p.DiasDePrazo,
          Percentagem = p.Percentagem
        };
        prazos.Add(pDTO);
      }

      return prazos;
    }

    /// <summary>
    /// Fixed texts first: one returns null and the other a single installment at day 0 for 100%;
    /// any other text is read as a list of day counts, keeping only positive ones.
    /// </summary>
    public List<PrazoDePagamentoDTO> CalculaPrazos(string formaDePagamento)
    {
      if (formaDePagamento == "Padrão")
        return null;

      if (formaDePagamento == "A Vista")
        return new List<PrazoDePagamentoDTO> { new PrazoDePagamentoDTO() { Dias=0,Percentagem=100} };

      var respPrzs = formaDePagamento.ToIntList().Where(d => d > 0).AsEnumerable();

      if (!respPrzs.Any())
        return null;

      decimal percEmCadaPrazo =decimal.Round((decimal)100 / (decimal)respPrzs.Count(),2);
      List<PrazoDePagamentoDTO> prazos = new List<PrazoDePagamentoDTO>();
      foreach (var prazo in respPrzs)
      {

        PrazoDePagamentoDTO prazoDTO = new PrazoDePagamentoDTO()
        {
          Dias = prazo,
          Percentagem = percEmCadaPrazo
        };
        prazos.Add(prazoDTO);
      }

      // Rounding leftovers go to the first installment: seven terms give 14.29 each, summing
      // 100.03, so the first drops to 14.26.
      var soma = prazos.Sum(p => p.Percentagem);
      if(soma != 100)
      {
        var dif = 100 - soma;
        prazos.First().Percentagem+=dif;
      }

      return prazos;
    }
  }
}
