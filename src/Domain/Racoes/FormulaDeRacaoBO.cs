/*
 * Models a feed formula: header fields for a version of a product, plus a list of Item ingredients
 * with quantity and tolerance. AdicionaItem attaches each item by giving it the formula's Id and
 * repository and subscribing it to the formula's PropertyChanged event. After that, FormulaChanged
 * keeps the item's IdFormulaDeRacao and repositorio in step whenever the formula reports an Id or
 * Repositorio change. Atualiza copies a DTO onto the formula and replaces every item. Each Item
 * loads its stock item lazily from the repository and drops that cache when IdProduto changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;

namespace Domain.Racoes
{
  public class FormulaDeRacaoBO : BasicBO
  {
    private int _idProduto;
    private int _versao;
    private DateTime? _dataDaAtivacao;
    private DateTime? _dataDaInativacao;
    private int _idUsuario;
    private DateTime _dataDaImplantacao;
    private decimal _percentagemMilhoSeco;
    private decimal _percentagemMilhoUmido;

    #region Propriedades
    public int IdProduto
    {
      get { return _idProduto; }
      set
      {
        if (_idProduto == value)
          return;
        _idProduto = value;
        N(jr.IdProduto);
      }
    }

    public int Versao
    {
      get { return _versao; }
      set
      {
        if (_versao == value)
          return;
        _versao = value;
        N(jr.Versao);
      }
    }

    public DateTime? DataDaAtivacao
    {
      get { return _dataDaAtivacao; }
      set
      {
        if (Nullable.Equals(_dataDaAtivacao, value))
          return;
        _dataDaAtivacao = value;
        N(jr.DataDaAtivacao);
      }
    }

    public DateTime? DataDaInativacao
    {
      get { return _dataDaInativacao; }
      set
      {
        if (Nullable.Equals(_dataDaInativacao, value))
          return;
        _dataDaInativacao = value;
        N(jr.DataDaInativacao);
      }
    }

    public int IdUsuario
    {
      get { return _idUsuario; }
      set
      {
        if (_idUsuario == value)
          return;
        _idUsuario = value;
        N(jr.IdUsuario);
      }
    }

    public DateTime DataDaImplantacao
    {
      get { return _dataDaImplantacao; }
      set
      {
        if (DateTime.Equals(_dataDaImplantacao, value))
          return;
        _dataDaImplantacao = value;
        N(jr.DataDaImplantacao);
      }
    }

    public decimal PercentagemMilhoSeco
    {
      get { return _percentagemMilhoSeco; }
      set
      {
        if (decimal.Equals(_percentagemMilhoSeco, value))
          return;
        _percentagemMilhoSeco = value;
        N(jr.PercentagemMilhoSeco);
      }
    }

    public decimal PercentagemMilhoUmido
    {
      get { return _percentagemMilhoUmido; }
      set
      {
        if (decimal.Equals(_percentagemMilhoUmido, value))
          return;
        _percentagemMilhoUmido = value;
        N(jr.PercentagemMilhoUmido);
      }
    }
    #endregion

    #region Campos Calculados

    public decimal QuantidadeTotalDeIngredientes
    {
      // Sums Quantidade over every item; an empty list gives 0, and items of 600 and 400 give
      // 1000.
      get { return Itens.Sum(i => i.Quantidade); }
    }
    #endregion

    public void Atualiza(FormulaDeRacaoDTO formulaDTO)
    {
      DataDaAtivacao = formulaDTO.DataDaAtivacao;
      DataDaImplantacao = formulaDTO.DataDaImplantacao;
      DataDaInativacao = formulaDTO.DataDaInativacao;
      IdProduto = formulaDTO.IdProduto;
      IdUsuario = formulaDTO.IdUsuario;
      PercentagemMilhoSeco = formulaDTO.PercentagemMilhoSeco;
      PercentagemMilhoUmido = formulaDTO.PercentagemMilhoUmido;
      Versao = formulaDTO.Versao;
      // Detaching all old items first unsubscribes them, so they stop following this formula's Id
      // and repository.
      RemoveItens();
      foreach (var item in formulaDTO.Itens)
      {
        var itemBO = new Item
                       {
                         Id = item.Id,
                         IdFormulaDeRacao = item.IdFormulaDeRacao,
                         IdProduto = item.IdProduto,
                         Quantidade = item.Quantidade,
                         Tolerancia = item.Tolerancia,
                       };
        // AdicionaItem overwrites the IdFormulaDeRacao copied from the DTO with this formula's own
        // Id.
        AdicionaItem(itemBO);
      }
    }
    public void AdicionaItem(Item item)
    {
      Itens.Add(item);
      // The item takes the formula's current Id; if that Id changes later, the subscription below
      // updates it.
      item.IdFormulaDeRacao = Id;
      item.Repositorio = repositorio;
      // Adding the same item twice lists it twice and subscribes its handler twice; each
      // RemoveItem call undoes one of each.
      PropertyChanged += item.FormulaChanged;
    }

    public void AdicionaItens(IEnumerable<Item> itensAAdicionar)
    {
      foreach (Item itemBO in itensAAdicionar)
        AdicionaItem(itemBO);
    }

    public void RemoveItem(Item item)
    {
      // Unsubscribing first means a removed item no longer reacts to formula changes; for an item
      // not in the list, both steps leave things unchanged.
      PropertyChanged -= item.FormulaChanged;
      Itens.Remove(item);
    }

    public void RemoveItens()
    {
      // Iterates over a copy because RemoveItem changes Itens, and changing a List while
      // enumerating it throws InvalidOperationException.
      foreach (var item in Itens.ToList())
        RemoveItem(item);
    }
    /// <summary>
    /// Adding straight to this list skips the Id, repository and subscription that AdicionaItem
    /// sets up.
    /// </summary>
    public List<Item> Itens { get; } = new List<Item>();

    /// <summary>
    /// One ingredient line of a formula, pointing at a stock item by IdProduto.
    /// </summary>
    public class Item : BasicBO
    {
      private int idProduto;
      private ItemDeEstoqueBO itemDeEstoque;
      private int _idFormulaDeRacao;
      private decimal _quantidade;
      private decimal _tolerancia;

      #region Propriedades
      public int IdFormulaDeRacao
      {
        get { return _idFormulaDeRacao; }
        set
        {
          if (_idFormulaDeRacao == value)
            return;
          _idFormulaDeRacao = value;
          N(jr.IdFormulaDeRacao);
        }
      }

      public int IdProduto
      {
        get { return idProduto; }
        set
        {
          if (idProduto == value)
            return;
          idProduto = value;
          // ItemDeEstoque depends on IdProduto, so N is called for it too, and the cached stock
          // item is cleared so the next read loads the new product.
          N(jr.ItemDeEstoque);
          N(jr.IdProduto);
          itemDeEstoque = null;
        }
      }

      public decimal Quantidade
      {
        get { return _quantidade; }
        set
        {
          if (decimal.Equals(_quantidade, value))
            return;
          _quantidade = value;
          N(jr.Quantidade);
        }
      }

      public decimal Tolerancia
      {
        get { return _tolerancia; }
        set
        {
          if (decimal.Equals(_tolerancia, value))
            return;
          _tolerancia = value;
          N(jr.Tolerancia);
        }
      }
      #endregion

      #region Navegação

      public ItemDeEstoqueBO ItemDeEstoque
      {
        get
        {
          if (itemDeEstoque != null)
            return itemDeEstoque;
          // Loads on first read and caches the result until IdProduto changes; a missing stock
          // item throws instead of returning null.
          itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idProduto);
          if (itemDeEstoque == null)
            throw new Exception(string.Format("Item de estoque {0} não encontrado!", idProduto));
          // Gives the loaded object this item's repository only when it has none of its own.
          itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;
          return itemDeEstoque;
        }
      }
      #endregion

      public void FormulaChanged(object sender, PropertyChangedEventArgs e)
      {
        // Only Id and Repositorio changes are handled. The sender must be a FormulaDeRacaoBO;
        // otherwise the as cast yields null and reading Id or Repositorio throws
        // NullReferenceException.
        switch (e.PropertyName)
        {
          case "Id":
            IdFormulaDeRacao = (sender as FormulaDeRacaoBO).Id;
            break;
          case "Repositorio":
            repositorio = (sender as FormulaDeRacaoBO).Repositorio;
            break;
        }
      }
    }
  }
}
