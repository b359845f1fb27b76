/*
 * Models a payment-term band: a value ceiling plus an ordered list of installments, each with an
 * offset in days and a share of the total in percent. Each setter raises a change notification
 * only when the value really changes. Installments attach to the band through AdicionaPrazo, which
 * subscribes them to the band's PropertyChanged so later changes of the band's Id or Repositorio
 * are copied into them. Atualiza rebuilds the list from a DTO, and Valida gathers the problems it
 * finds into one exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.Financeiro
{
  using DataTransfer.DTO;
  using Domain.interfaces;

  public class FaixaDePrazoDePagamentoBO:BasicBO
  {
    public class Prazo : BasicBO
    {
      private int idFaixa;
      public int IdFaixa
      {
        get => this.idFaixa;
        set
        {
          if (this.idFaixa != value)
          {
            this.idFaixa = value;
            this.OnPropertyChanged(CamposFaixaDePrazoDePagamento.IdFaixa);
          }
        }
      }

      private int numeroDaParcela;
      public int NumeroDaParcela
      {
        get => this.numeroDaParcela;
        set
        {
          if (this.numeroDaParcela != value)
          {
            this.numeroDaParcela = value;
            this.OnPropertyChanged(CamposFaixaDePrazoDePagamento.NumeroDaParcela);
          }
        }
      }
      private decimal percentagem;
      public decimal Percentagem
      {
        get => this.percentagem;
        set
        {
          if (!decimal.Equals(this.percentagem,value))
          {
            this.percentagem = value;
            this.OnPropertyChanged(CamposFaixaDePrazoDePagamento.Percentagem);
          }
        }
      }
      private int diasDePrazo;
      public int DiasDePrazo
      {
        get => this.diasDePrazo;
        set
        {
          if (this.diasDePrazo != value)
          {
            this.diasDePrazo = value;
            this.OnPropertyChanged(CamposFaixaDePrazoDePagamento.DiasDePrazo);
          }
        }
      }

      /// <summary>
      /// Copies through the setters, so only fields that differ raise notifications; IdFaixa is
      /// overwritten again by AdicionaPrazo when the installment is added to a band.
      /// </summary>
      public void Atualiza(FaixaDePrazoDePagamentoDTO.Prazo prazoDTO)
      {
        this.IdFaixa = prazoDTO.IdFaixa;
        this.DiasDePrazo = prazoDTO.DiasDePrazo;
        this.NumeroDaParcela = prazoDTO.NumeroDaParcela;
        this.Percentagem = prazoDTO.Percentagem;
      }

      /// <summary>
      /// A zero percentage or zero days counts as not informed; both messages are collected before
      /// a single throw, and the band's Valida catches it to merge the text.
      /// </summary>
      public void Valida()
      {
        var errs = new StringBuilder();
        if (this.Percentagem == 0)
          errs.AppendLine($"Percentagem da parcela {this.NumeroDaParcela} não informada!");

        if (this.DiasDePrazo == 0)
          errs.AppendLine($"Dias de prazo da parcela {this.NumeroDaParcela} não informado!");

        if (errs.Length > 0)
          throw new Exception(errs.ToString());
      }

      /// <summary>
      /// Handler subscribed to the band's PropertyChanged; only Id and Repositorio are mirrored,
      /// and any other property name is ignored.
      /// </summary>
      public void FaixaChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
        switch (e.PropertyName)
        {
          case nameof(FaixaDePrazoDePagamentoBO.Id):
            this.IdFaixa = (sender as FaixaDePrazoDePagamentoBO).Id;
            break;
          case nameof(this.Repositorio):
            this.repositorio = (sender as FaixaDePrazoDePagamentoBO).Repositorio;
            break;
        }
      }
    }

    public List<Prazo> Prazos { get; } = new List<Prazo>();
    private decimal valorLimite;
    public decimal ValorLimite
    {
      get => this.valorLimite;
      set
      {
        if (!decimal.Equals(this.valorLimite,value))
        {
          this.valorLimite = value;
          this.OnPropertyChanged(CamposFaixaDePrazoDePagamento.ValorLimite);
        }
      }
    }

    /// <summary>
    /// Stamps the band's current Id now; if the band's Id changes later, FaixaChanged keeps IdFaixa
    /// in step.
    /// </summary>
    public void AdicionaPrazo(Prazo prazo)
    {
      prazo.IdFaixa = this.Id;
      this.PropertyChanged += prazo.FaixaChanged;
      this.Prazos.Add(prazo);
    }

    public void AdicionaPrazos(IEnumerable<Prazo> prazos)
    {
      foreach (var p in prazos)
        this.AdicionaPrazo(p);
    }

    public void Atualiza(FaixaDePrazoDePagamentoDTO faixaDTO)
    {
      this.TimeStamp = faixaDTO.TimeStamp;
      this.ValorLimite = faixaDTO.ValorLimite;
      // Existing installments with a nonzero Id are indexed by Id before the list is cleared, so
      // DTO entries with a matching Id update the same objects and the rest become new ones;
      // installments with Id 0 are dropped.
      var prazosBO = this.Prazos == null ? new Dictionary<int, Prazo>() : this.Prazos.Where(p => p.Id != 0).ToDictionary(p => p.Id);
      this.Prazos.Clear();
      foreach (var prazoDTO in faixaDTO.Prazos)
      {
        Prazo p = prazosBO.ContainsKey(prazoDTO.Id) ? prazosBO[prazoDTO.Id] : new Prazo();
        p.Atualiza(prazoDTO);
        this.AdicionaPrazo(p);
      }
    }

    public void Valida()
    {
      var errs = new StringBuilder();
      if (this.ValorLimite <= 0)
        errs.AppendLine("Valor limite inválido ou não informado!");

      // With no installments the remaining checks are skipped and it throws at once, together with
      // any ceiling error already collected.
      if (!this.Prazos.Any())
      {
        errs.AppendLine("Nenhum prazo informado!");
        throw new Exception(errs.ToString());
      }

      foreach(var p in this.Prazos)
      {
        try
        {
          p.Valida();
        }
        catch(Exception ex)
        {
          errs.AppendLine(ex.Message);
        }
      }

      // Exact comparison: three installments of 33.33 sum to 99.99 and fail.
      if (this.Prazos.Sum(p=>p.Percentagem)!=100)
        errs.AppendLine("Soma das percentagens diferente de 100%");

      // Days must strictly increase in list order and the first must be above zero, since maxPrazo
      // starts at 0; for 30, 60, 60 the third fails and only one message is added.
      int maxPrazo = 0;
      foreach(var p in this.Prazos)
      {
        if (p.DiasDePrazo <= maxPrazo)
        {
          errs.AppendLine("Dias de prazo incoerentes entre parcelas!");
          break;
        }
        maxPrazo = p.DiasDePrazo;
      }

      if (errs.Length > 0)
        throw new Exception(errs.ToString());
    }
  }
}
