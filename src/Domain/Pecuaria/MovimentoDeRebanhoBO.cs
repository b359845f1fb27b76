/*
 * Models one herd movement: a dated, typed entry or exit at a local, with document, GTA and price
 * data and a list of per-animal items. Each property setter stores a value only when it differs
 * from the current one, then calls ln with the matching jr member. The IdTipoDeMovimento setter
 * also calls ln for the properties derived from the type. The two Atualiza overloads refill the
 * movement and its items, either from a full movement DTO or from a transfer DTO, and reuse
 * existing Item instances that match. Valida gathers every failure of the movement, its items and
 * its animals into one exception.
 */
using Constants.VO;
using DataTransfer.DTO;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.Pecuaria
{
  public class MovimentoDeRebanhoBO : BasicBO
  {
    /// <summary>
    /// Setting a different repository also hands it to every current item; items added later get it
    /// through AdicionaItem. The Animal objects held by items are not updated here.
    /// </summary>
    public Domain.interfaces.IRepositorio Repositorio
    {
      get => repositorio;
      set
      {
        if (Equals(Repositorio, value))
          return;

        repositorio = value;

        foreach (var item in Itens)
          item.Repositorio = repositorio;

        ln(jr.Repositorio);
      }
    }

    //______________________________________________________________________________________________
    public override int Id { get => base.Id; }

    //______________________________________________________________________________________________
    private DateTime data;
    public DateTime Data
    {
      get => data;
      set
      {
        if (DateTime.Equals(data, value))
          return;

        // DateTime.Equals compares ticks only, so a value with the same ticks but another Kind is
        // ignored. SpecifyKind relabels without converting: 10:00 Local is stored as 10:00 Utc.
        data = DateTime.SpecifyKind(value, DateTimeKind.Utc);

        ln(jr.Data);
      }
    }

    //______________________________________________________________________________________________
    private int idLocal;
    public int IdLocal
    {
      get { return idLocal; }
      set
      {
        if (idLocal == value) return;

        idLocal = value;
        ln(jr.IdLocal);
      }
    }

    //______________________________________________________________________________________________
    private int idTipoDeMovimento;
    public int IdTipoDeMovimento
    {
      get { return idTipoDeMovimento; }
      set
      {
        if (idTipoDeMovimento == value) return;

        idTipoDeMovimento = value;
        // TipoDeMovimento and the three Is* flags are computed from this id, so ln is called for
        // each of them as well as for the id itself.
        ln(jr.TipoDeMovimento);
        ln(jr.IsEntrada);
        ln(jr.IsSaida);
        ln(jr.IsSaidaPorTransferencia);
        ln(jr.IdTipoDeMovimento);
      }
    }

    //______________________________________________________________________________________________
    private string numeroDocumento;
    public string NumeroDocumento
    {
      get { return numeroDocumento; }
      set
      {
        if (string.Equals(numeroDocumento, value, StringComparison.Ordinal)) return;

        numeroDocumento = value;
        ln(jr.NumeroDocumento);
      }
    }

    //______________________________________________________________________________________________
    private decimal precoUnitario;
    public decimal PrecoUnitario
    {
      get { return precoUnitario; }
      set
      {
        if (decimal.Equals(precoUnitario, value)) return;

        precoUnitario = value;
        ln(jr.PrecoUnitario);
      }
    }

    //______________________________________________________________________________________________
    private string unidadeDoPreco;
    public string UnidadeDoPreco
    {
      get { return unidadeDoPreco; }
      set
      {
        if (string.Equals(unidadeDoPreco, value, StringComparison.Ordinal)) return;

        unidadeDoPreco = value;
        ln(jr.UnidadeDoPreco);
      }
    }

    //______________________________________________________________________________________________
    private string numeroDaGTA;
    public string NumeroDaGTA
    {
      get { return numeroDaGTA; }
      set
      {
        if (string.Equals(numeroDaGTA, value, StringComparison.Ordinal)) return;

        numeroDaGTA = value;
        ln(jr.NumeroDaGTA);
      }
    }

    //______________________________________________________________________________________________
    private int? idEmpresaGTA;
    public int? IdEmpresaGTA
    {
      get { return idEmpresaGTA; }
      set
      {
        if (Nullable.Equals(idEmpresaGTA, value)) return;

        idEmpresaGTA = value;
        ln(jr.IdEmpresaGTA);
      }
    }

    //______________________________________________________________________________________________
    private int? idNotaDeFornecedor;
    public int? IdNotaDeFornecedor
    {
      get { return idNotaDeFornecedor; }
      set
      {
        if (Nullable.Equals(idNotaDeFornecedor, value)) return;

        idNotaDeFornecedor = value;
        ln(jr.IdNotaDeFornecedor);
      }
    }

    //______________________________________________________________________________________________
    private int? idNotaDeSaida;
    public int? IdNotaDeSaida
    {
      get { return idNotaDeSaida; }
      set 
      {
        if (Nullable.Equals(idNotaDeSaida, value)) return;

        idNotaDeSaida = value;
        ln(jr.IdNotaDeSaida);
      }
    }

    //______________________________________________________________________________________________
    private int? idPesagemVacinacao;
    public int? IdPesagemVacinacao
    {
      get { return idPesagemVacinacao; }
      set
      {
        if (Nullable.Equals(idPesagemVacinacao, value)) return;

        idPesagemVacinacao = value;
        ln(jr.IdPesagemVacinacao);
      }
    }

    //______________________________________________________________________________________________
    public bool IsEntrada { get => TipoDeMovimento != null && TipoDeMovimento.Natureza == "Entrada"; }
    public bool IsSaida { get => TipoDeMovimento != null && TipoDeMovimento.Natureza == "Saída"; }
    public bool IsSaidaPorTransferencia { get => TipoDeMovimento != null && TipoDeMovimento == TipoDeMovimentoDeRebanhoVO.SaidaPorTransferencia; }

    //______________________________________________________________________________________________
    private List<Item> itens = new List<Item>();
    /// <summary>
    /// The list is created once and has no setter, so every caller shares the same instance; both
    /// Atualiza methods clear and refill it in place.
    /// </summary>
    public List<Item> Itens { get => itens; }

    //______________________________________________________________________________________________
    public List<int> IdsDosAnimaisMovimentados
    {
      get
      {
        // Only positive animal ids are kept, each once: items with IdAnimal 5, 5, 0 and 7 yield
        // [5, 7]. A new list is built on every read.
        if (Itens != null && Itens.Any())
          return Itens.Where(m => m.IdAnimal > 0).Select(m => m.IdAnimal).Distinct().ToList();

        return new List<int>();
      }
    }

    //______________________________________________________________________________________________
    public List<AnimalBO> Animais { get => Itens.Where(i => i.Animal != null).Select(i => i.Animal).ToList(); }

    //______________________________________________________________________________________________
    public TipoDeMovimentoDeRebanhoVO TipoDeMovimento { get => TipoDeMovimentoDeRebanhoVO.Tipo(IdTipoDeMovimento); }

    //______________________________________________________________________________________________
    public void Atualiza(MovimentoDeRebanhoDTO movimentoDTO)
    {
      Repositorio = repositorio;

      Data = movimentoDTO.Data;
      Id = movimentoDTO.Id;
      IdEmpresaGTA = movimentoDTO.IdEmpresaGTA;
      IdLocal = movimentoDTO.IdLocal;
      // IdTipoDeMovimento must be in place before the item loop, because IsEntrada decides there
      // whether each item gets an Animal.
      IdTipoDeMovimento = movimentoDTO.IdTipoDeMovimento;
      NumeroDaGTA = movimentoDTO.NumeroDaGTA;
      NumeroDocumento = movimentoDTO.NumeroDocumento;
      PrecoUnitario = movimentoDTO.PrecoUnitario;
      UnidadeDoPreco = movimentoDTO.UnidadeDoPreco;
      TimeStamp = movimentoDTO.TimeStamp;

      // Existing items with a nonzero Id are indexed so that a matching DTO item updates the same
      // instance. A DTO item with Id 0 never matches and gets a new Item. ToDictionary throws if
      // two current items share a nonzero Id, and items absent from the DTO are dropped by the
      // Clear.
      var itensPorId = Itens.Where(i => i.Id != 0).ToDictionary(i => i.Id);
      Itens.Clear();
      foreach (var itemDTO in movimentoDTO.Itens)
      {
        var item = itensPorId.ContainsKey(itemDTO.Id) ? itensPorId[itemDTO.Id] : new Item();
        item.FaixaEtaria = itemDTO.FaixaEtaria;
        item.Id = itemDTO.Id;
        // itemDTO.Animal must not be null: its Id is read for every item, whatever the movement
        // type.
        item.IdAnimal = itemDTO.Animal.Id;
        item.IdMovimento = itemDTO.IdMovimento;
        item.Idade = itemDTO.Idade;
        item.Observacoes = itemDTO.Observacoes;
        item.Peso = itemDTO.Peso;
        item.PesoCarcaca = itemDTO.PesoCarcaca;
        item.RendimentoCarcaca = itemDTO.RendimentoCarcaca;
        item.Valor = itemDTO.Valor;
        item.ValorFrete = itemDTO.ValorFrete;
        item.ValorComissao = itemDTO.ValorComissao;
        // Entry movements build a fresh AnimalBO from the DTO data with this repository. Every
        // other type sets Animal to null, so Animais and the animal checks in Valida see nothing
        // for that item.
        item.Animal = IsEntrada ? new AnimalBO
        {
          Repositorio = repositorio,
          Categoria = itemDTO.Animal.Categoria,
          Codigo = itemDTO.Animal.Codigo,
          Id = itemDTO.Animal.Id,
          IdRaca = itemDTO.Animal.IdRaca,
          Procedencia = itemDTO.Animal.Procedencia,
        } : null;

        // Added straight to the list rather than through AdicionaItem, so IdMovimento keeps the
        // DTO value and the item's Repositorio is not assigned here.
        Itens.Add(item);
      }
    }

    //______________________________________________________________________________________________
    public void Atualiza(TransferenciaDeAnimaisDTO transferenciaDTO)
    {
      // This overload leaves Id, TimeStamp and IdTipoDeMovimento untouched, so the type must
      // already be set: it decides below which local is used.
      Data = transferenciaDTO.Data;
      IdEmpresaGTA = transferenciaDTO.IdEmpresaGTA;
      // For an exit (Natureza "Saída") the movement sits at the origin local; any other nature
      // takes the destination. With origin 3 and destination 8, the exit half gets IdLocal 3 and
      // the entry half gets 8.
      IdLocal = TipoDeMovimento.Natureza == "Saída" ? transferenciaDTO.IdLocalDeOrigem : transferenciaDTO.IdLocalDeDestino;
      NumeroDaGTA = transferenciaDTO.NumeroDaGTA;
      NumeroDocumento = transferenciaDTO.NumeroDocumento;
      PrecoUnitario = transferenciaDTO.PrecoUnitario;
      UnidadeDoPreco = transferenciaDTO.UnidadeDoPreco;

      // Here items are matched by IdAnimal, including 0, and ToDictionary throws if two current
      // items have the same IdAnimal. Fields not copied below, such as FaixaEtaria, PesoCarcaca or
      // Observacoes, keep their old values on a reused item.
      var itensPorId = Itens.ToDictionary(i => i.IdAnimal);
      Itens.Clear();
      foreach (var itemDTO in transferenciaDTO.Itens)
      {
        var item = itensPorId.ContainsKey(itemDTO.IdAnimal) ? itensPorId[itemDTO.IdAnimal] : new Item();
        item.IdAnimal = itemDTO.IdAnimal;
        item.IdMovimento = itemDTO.IdMovimento;
        item.Idade = itemDTO.Idade;
        item.Peso = itemDTO.Peso;
        item.Valor = itemDTO.Valor;

        // AdicionaItem overwrites IdMovimento with this movement's Id and sets the repository, so
        // the DTO's IdMovimento copied above does not survive.
        AdicionaItem(item);
      }
    }

    //______________________________________________________________________________________________
    public void Valida()
    {
      // Checks do not stop at the first failure. Messages pile up and are thrown together as one
      // Exception, one per line.
      var exs = new StringBuilder();

      if (Data == DateTime.MinValue)
        exs.AppendLine("Data não informada!");

      if (Data > DateTime.Today)
        exs.AppendLine("A data está no futuro!");

      if (IdTipoDeMovimento == 0)
        exs.AppendLine("Tipo de movimento não informado!");

      if (IdLocal == 0)
        exs.AppendLine("Local não informado!");




      if (Itens == null || !Itens.Any())
        exs.AppendLine("Não constam os animais movimentados!");
      else
      {
        foreach (var item in Itens)
        {
          // A message is added only if the buffer does not already contain it as a substring, so
          // ten items without weight yield a single "Peso não informado!" line.
          try { item.Valida(); }
          catch (Exception ex) { if (!exs.ToString().Contains(ex.Message)) exs.AppendLine(ex.Message); }
        }
      }

      // Animais is rebuilt here, so only items that carry an Animal have it validated. This loop
      // runs even when the item list is empty.
      foreach (var animal in Animais)
      {
        try { animal.Valida(); }
        catch (Exception ex) { if (!exs.ToString().Contains(ex.Message)) exs.AppendLine(ex.Message); }
      }


      if (exs.Length > 0)
        throw new Exception(exs.ToString());
    }

    //______________________________________________________________________________________________
    public void AdicionaItem(Item item)
    {
      // Stamps the item with this movement's current Id and repository. An item added while Id is
      // still 0 keeps IdMovimento 0 until it is changed.
      item.IdMovimento = Id;
      item.Repositorio = repositorio;
      Itens.Add(item);
    }

    //______________________________________________________________________________________________
    public void AdicionaItens(IEnumerable<Item> itens)
    {
      foreach (var item in itens)
        AdicionaItem(item);
    }

    //______________________________________________________________________________________________
    public bool Contem(int idAnimal) => Itens.Any(i => i.IdAnimal == idAnimal);

    //______________________________________________________________________________________________
    private void propagaId()
    {
      if (Itens == null)
        return;

      // Copies the movement's Id into each item's own Id, not into its IdMovimento.
      foreach (var item in Itens)
        item.Id = Id;
    }

    //______________________________________________________________________________________________
    public class Item : BasicBO
    {
      private int idMovimento;
      public int IdMovimento
      {
        get { return idMovimento; }
        set
        {
          if (idMovimento == value) return;

          idMovimento = value;
          ln(jr.IdMovimento);
        }
      }

      //______________________________________________________________________________________________
      private int idAnimal;
      public int IdAnimal
      {
        get { return idAnimal; }
        set
        {
          if (idAnimal == value) return;

          idAnimal = value;
          ln(jr.IdAnimal);
        }
      }

      //______________________________________________________________________________________________
      private int idade;
      public int Idade
      {
        get { return idade; }
        set
        {
          if (idade == value) return;

          idade = value;
          ln(jr.Idade);
        }
      }

      //______________________________________________________________________________________________
      private string faixaEtaria;
      public string FaixaEtaria
      {
        get { return faixaEtaria; }
        set
        {
          if (string.Equals(faixaEtaria, value, StringComparison.Ordinal)) return;

          faixaEtaria = value;
          ln(jr.FaixaEtaria);
        }
      }

      //______________________________________________________________________________________________
      private decimal peso;
      public decimal Peso
      {
        get { return peso; }
        set
        {
          if (decimal.Equals(peso, value)) return;

          peso = value;
          ln(jr.Peso);
        }
      }

      //______________________________________________________________________________________________
      private decimal? pesoCarcaca;
      public decimal? PesoCarcaca
      {
        get { return pesoCarcaca; }
        set
        {
          if (Nullable.Equals(pesoCarcaca, value)) return;

          pesoCarcaca = value;
          ln(jr.PesoCarcaca);
        }
      }

      //______________________________________________________________________________________________
      private decimal? rendimentoCarcaca;
      public decimal? RendimentoCarcaca
      {
        get { return rendimentoCarcaca; }
        set
        {
          if (Nullable.Equals(rendimentoCarcaca, value)) return;

          rendimentoCarcaca = value;
          ln(jr.RendimentoCarcaca);
        }
      }

      //______________________________________________________________________________________________
      private decimal valor;
      public decimal Valor
      {
        get { return valor; }
        set
        {
          if (decimal.Equals(valor, value)) return;

          valor = value;
          ln(jr.Valor);
        }
      }

      //______________________________________________________________________________________________
      private decimal? valorFrete;
      public decimal? ValorFrete
      {
        get { return valorFrete; }
        set
        {
          if (Nullable.Equals(valorFrete, value)) return;

          valorFrete = value;
          ln(jr.ValorFrete);
        }
      }

      //______________________________________________________________________________________________
      private decimal? valorComissao;
      public decimal? ValorComissao
      {
        get { return valorComissao; }
        set
        {
          if (Nullable.Equals(valorComissao, value)) return;

          valorComissao = value;
          ln(jr.ValorComissao);
        }
      }

      //______________________________________________________________________________________________
      private string observacoes;
      public string Observacoes
      {
        get { return observacoes; }
        set
        {
          if (string.Equals(observacoes, value, StringComparison.Ordinal)) return;

          observacoes = value;
          ln(jr.Observacoes);
        }
      }

      //______________________________________________________________________________________________
      private AnimalBO animal;
      public AnimalBO Animal
      {
        get => animal;
        set
        {
          // Equals here is object.Equals. An AnimalBO that overrides equality can therefore be
          // treated as unchanged even when it is a different instance, and the old one is kept.
          if (Equals(animal, value))
            return;

          animal = value;
          ln(jr.Animal);
        }
      }

      //______________________________________________________________________________________________
      public void Valida()
      {
        // Only weight is checked: a zero or negative Peso fails, and the message is thrown for the
        // caller to collect.
        var exs = new StringBuilder();

        if (Peso <= 0)
          exs.AppendLine("Peso não informado!");

        if (exs.Length > 0)
          throw new Exception(exs.ToString());
      }
    }
  }
}
