/*
 * Represents a feed order for one farm, with issue date, optional cancellation date, note and a
 * list of items, all as properties that report only real changes. AdicionaItem gives each item the
 * order's current Id and repository and subscribes it to the order's PropertyChanged, so later
 * "Id" and "Repositorio" notices reach it. The farm is resolved lazily from its id through the
 * repository and cached until the id changes.
 */
using DataTransfer;
using System.Collections.Generic;
using System.Linq;
using System;
using System.ComponentModel;

namespace Domain.Racoes
{
  public class PedidoDeRacaoBO : BasicBO
  {
    private int idGranja;
    private GranjaBO granja;
    private DateTime dataDeEmissao;
    private DateTime? dataDeCancelamento;
    private string observacao;

    public DateTime DataDeEmissao { get { return this.dataDeEmissao; } set {
      // DateTime.Equals compares ticks only, so a value that differs just in Kind counts as
      // unchanged and is not stored.
      if (DateTime.Equals(this.dataDeEmissao, value))
        return;
      this.dataDeEmissao = value;
      this.SinalizaPropriedadeAlterada(NomesDasPropriedades.DataDeEmissao);
    } }

    public DateTime? DataDeCancelamento { get { return this.dataDeCancelamento; } set {
      // Two nulls count as equal, while null against a date counts as a change.
      if (Nullable.Equals(this.dataDeCancelamento, value))
        return;
      this.dataDeCancelamento = value;
      this.SinalizaPropriedadeAlterada(NomesDasPropriedades.DataDeCancelamento);
    } }

    public int IdGranja { get { return this.idGranja; } set {
      if (this.idGranja == value)
        return;
      this.idGranja = value;
      // Granja is reported as well, since the farm it resolves to changes. The cache is cleared so
      // the next Granja read reloads it.
      this.SinalizaPropriedadeAlterada(NomesDasPropriedades.Granja);
      this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IdGranja);
      this.granja = null;
    } }

    public string Observacao { get { return this.observacao; } set {
      if (String.Equals(this.observacao, value))
        return;
      this.observacao = value;
      this.SinalizaPropriedadeAlterada(NomesDasPropriedades.Observacao);
    } }

    /// <summary>
    /// The first read needs repositorio set, and it throws Exception when the repository finds no
    /// farm for the id. A found farm without a repository inherits this order's.
    /// </summary>
    public GranjaBO Granja { get {
      if (this.granja != null)
        return this.granja;
      this.granja = this.repositorio.Granjas.ConsultaGranja(this.idGranja);
      if (this.granja == null)
          throw new Exception($"Granja {this.idGranja} não encontrada!");
      this.granja.Repositorio = this.granja.Repositorio ?? this.repositorio;
      return this.granja;
    } }

    public List<Item> Itens { get; } = new List<Item>();

    public void AdicionaItem(Item item)
    {
      this.Itens.Add(item);

      // The Id is copied at add time and may be the unsaved order's current value. The
      // subscription below keeps IdPedido in step once the order reports an "Id" change.
      item.IdPedido = this.Id;
      item.Repositorio = this.repositorio;

      this.PropertyChanged += item.PedidoChanged;
    }

    public void AdicionaItens(IEnumerable<Item> itensAAdicionar)
    {
      foreach(var item in itensAAdicionar)
        this.AdicionaItem(item);
    }

    public void RemoveItem(Item item)
    {
      this.PropertyChanged -= item.PedidoChanged;

      this.Itens.Remove(item);
    }

    public void RemoveItens()
    {
      // Takes a snapshot with ToList so that removing items does not alter the list being
      // enumerated.
      foreach(var item in this.Itens.ToList())
        this.RemoveItem(item);
    }
    
    /// <summary>
    /// Matches by item Id only, not by reference.
    /// </summary>
    public bool Contains(int idItem) => this.Itens.Any(i => i.Id == idItem);

    public class Item : BasicBO
    {
      private int idPedido;
      private int idItemDeEstoque;
      private int numero;
      private int quantidade;
      private decimal quantidadePorBatelada;
      private decimal quantidadeAjustada;

      public int IdPedido { get { return this.idPedido; } set {
        if (this.idPedido == value)
          return;
        this.idPedido = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IdPedido);
      } }
      public int IdItemDeEstoque { get { return this.idItemDeEstoque; } set {
        if (this.idItemDeEstoque == value)
          return;
        this.idItemDeEstoque = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IdItemDeEstoque);
      } }
      public int Numero { get { return this.numero; } set {
        if (this.numero == value)
          return;
        this.numero = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.Numero);
      } }
      public int Quantidade { get { return this.quantidade; } set {
        if (this.quantidade == value)
          return;
        this.quantidade = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.Quantidade);
      } }
      public decimal QuantidadePorBatelada { get { return this.quantidadePorBatelada; } set {
        // Decimal.Equals compares numerically, so 1.00m over 1.0m counts as unchanged and the new
        // scale is not stored.
        if (Decimal.Equals(this.quantidadePorBatelada, value))
          return;
        this.quantidadePorBatelada = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.QuantidadePorBatelada);
      } }
      public decimal QuantidadeAjustada { get { return this.quantidadeAjustada; } set {
        if (Decimal.Equals(this.quantidadeAjustada, value))
          return;
        this.quantidadeAjustada = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.QuantidadeAjustada);
      } }
      
      /// <summary>
      /// An "Id" notice from the owning order copies its Id into IdPedido, and a "Repositorio"
      /// notice copies its repository; other names are ignored.
      /// </summary>
      public void PedidoChanged(object sender, PropertyChangedEventArgs e)
      {
        switch(e.PropertyName)
        {
          case "Id":
            this.IdPedido = (sender as PedidoDeRacaoBO).Id;
            break;
          case "Repositorio":
            this.repositorio = (sender as PedidoDeRacaoBO).Repositorio;
            break;
        }
      }
    }
  }
}
