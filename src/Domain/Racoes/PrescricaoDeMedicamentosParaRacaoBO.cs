/*
 * Models a medicine prescription for a feed: emission date, validity in days, IdGranja, IdRacao,
 * the veterinarian and the ordered feed quantity. It also holds a list of MedicamentoPrescritoBO
 * lines with dose and inclusion rate. AdicionaMedicamentoPrescrito attaches each line by handing
 * it the prescription's repository and subscribing it to the prescription's PropertyChanged event,
 * so PrescricaoChanged follows later Id and Repositorio changes. Atualiza copies a DTO onto the
 * header and rebuilds every line. The veterinarian and each medicine are loaded lazily from the
 * repository and cached until their id changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.Financeiro;
using Infra;

namespace Domain.Racoes
{
  public class PrescricaoDeMedicamentosParaRacaoBO : BasicBO
  {
    private int idVeterinario;
    private ClienteFornecedorBO veterinario;
    private DateTime _dataDeEmissao;
    private int _idRacao;
    private int _idGranja;
    private decimal _quantidadeDeRacao;
    private int _diasDeValidade;
    private decimal _quantidadeDeRacaoDosada;

    #region Propriedades
    public DateTime DataDeEmissao
    {
      get { return _dataDeEmissao; }
      set
      {
        if (DateTime.Equals(_dataDeEmissao, value))
          return;
        _dataDeEmissao = value;
        N(jr.DataDeEmissao);
      }
    }

    public int IdVeterinario
    {
      get { return idVeterinario; }
      set
      {
        if (idVeterinario == value)
          return;
        idVeterinario = value;
        // Clears the cached veterinarian after calling N for both, so the next Veterinario read
        // loads the new id.
        N(jr.Veterinario);
        N(jr.IdVeterinario);
        veterinario = null;
      }
    }

    public int IdRacao
    {
      get { return _idRacao; }
      set
      {
        if (_idRacao == value)
          return;
        _idRacao = value;
        N(jr.IdRacao);
      }
    }

    public int IdGranja
    {
      get { return _idGranja; }
      set
      {
        if (_idGranja == value)
          return;
        _idGranja = value;
        N(jr.IdGranja);
      }
    }

    public decimal QuantidadeDeRacao
    {
      get { return _quantidadeDeRacao; }
      set
      {
        if (decimal.Equals(_quantidadeDeRacao, value))
          return;
        _quantidadeDeRacao = value;
        // QuantidadeDeRacaoDisponivel is derived from this value, so N is called for it as well.
        N(jr.QuantidadeDeRacaoDisponivel);
        N(jr.QuantidadeDeRacao);
      }
    }

    public int DiasDeValidade
    {
      get { return _diasDeValidade; }
      set
      {
        if (_diasDeValidade == value)
          return;
        _diasDeValidade = value;
        N(jr.DiasDeValidade);
      }
    }

    public decimal QuantidadeDeRacaoDosada
    {
      get { return _quantidadeDeRacaoDosada; }
      set
      {
        if (decimal.Equals(_quantidadeDeRacaoDosada, value))
          return;
        _quantidadeDeRacaoDosada = value;
        // This also changes the available quantity, hence the extra N call.
        N(jr.QuantidadeDeRacaoDisponivel);
        N(jr.QuantidadeDeRacaoDosada);
      }
    }
    #endregion

    #region Navegação

    public ClienteFornecedorBO Veterinario
    {
      get
      {
        if (veterinario != null)
          return veterinario;
        // Loads on first read through ClientesFornecedores and keeps the result until
        // IdVeterinario changes; an unknown id throws rather than returning null.
        veterinario = repositorio.ClientesFornecedores.Consulta(idVeterinario);
        if (veterinario == null)
          throw new Exception(string.Format("Veterinário {0} não encontrado!", idVeterinario));
        // Keeps the loaded object's own repository if it has one; otherwise it gets this
        // prescription's.
        veterinario.Repositorio = veterinario.Repositorio ?? repositorio;
        return veterinario;
      }
    }

    #endregion

    public decimal QuantidadeDeRacaoDisponivel
    {
      // Ordered minus already dosed feed: 1000 ordered and 250 dosed leave 750. If more is dosed
      // than ordered, the result is negative.
      get { return QuantidadeDeRacao - QuantidadeDeRacaoDosada; }
    }

    public void AdicionaMedicamentoPrescrito(MedicamentoPrescritoBO medicamentoPrescrito)
    {
      MedicamentosPrescritos.Add(medicamentoPrescrito);
      // Unlike FormulaDeRacaoBO.AdicionaItem, IdPrescricao is not set here; the line keeps the
      // value it already has until the prescription reports an Id change.
      medicamentoPrescrito.Repositorio = repositorio;
      // Adding the same line twice subscribes PrescricaoChanged twice; each removal undoes one
      // subscription.
      PropertyChanged += medicamentoPrescrito.PrescricaoChanged;
    }

    public void AdicionaMedicamentosPrescritos(IEnumerable<MedicamentoPrescritoBO> medicamentosPrescritosAAdicionar)
    {
      foreach (var medicamentoPrescritoBO in medicamentosPrescritosAAdicionar)
        AdicionaMedicamentoPrescrito(medicamentoPrescritoBO);
    }

    public void RemoveMedicamentoPrescrito(MedicamentoPrescritoBO medicamentoPrescrito)
    {
      // Unsubscribing before removal stops a removed line from tracking this prescription's Id or
      // repository.
      PropertyChanged -= medicamentoPrescrito.PrescricaoChanged;
      MedicamentosPrescritos.Remove(medicamentoPrescrito);
    }

    public void RemoveMedicamentosPrescritos()
    {
      // A copy is enumerated because RemoveMedicamentoPrescrito shrinks the list being looped
      // over.
      foreach (var medicamentoPrescrito in MedicamentosPrescritos.ToList())
        RemoveMedicamentoPrescrito(medicamentoPrescrito);
    }

    public void Atualiza(PrescricaoDeMedicamentosParaRacaoDTO prescricaoDTO)
    {
      DataDeEmissao = prescricaoDTO.DataDeEmissao;
      DiasDeValidade = prescricaoDTO.DiasDeValidade;
      // Ids are read from nested DTO objects, so a null Granja, Racao or Veterinario, or a null
      // Medicamento on a line below, throws NullReferenceException.
      IdGranja = prescricaoDTO.Granja.Id;
      IdRacao = prescricaoDTO.Racao.Id;
      IdVeterinario = prescricaoDTO.Veterinario.Id;
      QuantidadeDeRacao = prescricaoDTO.QuantidadeDeRacao;
      // QuantidadeDeRacaoDosada is not copied, so the dosed amount stays as it was. All existing
      // lines are detached before the DTO's lines are added.
      RemoveMedicamentosPrescritos();
      foreach (var medicamentoPrescrito in prescricaoDTO.MedicamentosPrescritos)
      {
        var detalheBO = new MedicamentoPrescritoBO
                          {
                            DoseMgPorKgPV = medicamentoPrescrito.DoseMgPorKgPV,
                            Id = medicamentoPrescrito.Id,
                            IdMedicamento = medicamentoPrescrito.Medicamento.Id,
                            IdPrescricao = medicamentoPrescrito.IdPrescricao,
                            InclusaoKgPorTon = medicamentoPrescrito.InclusaoKgPorTon,
                            Sequencia = medicamentoPrescrito.Sequencia,
                          };
        AdicionaMedicamentoPrescrito(detalheBO);
      }
    }
    /// <summary>
    /// Add lines through AdicionaMedicamentoPrescrito so they receive the repository and the
    /// subscription.
    /// </summary>
    public List<MedicamentoPrescritoBO> MedicamentosPrescritos { get; } = new List<MedicamentoPrescritoBO>();

    /// <summary>
    /// One medicine in the prescription, with its Sequencia, DoseMgPorKgPV and InclusaoKgPorTon.
    /// </summary>
    public class MedicamentoPrescritoBO : BasicBO
    {
      private int idMedicamento;
      private ItemDeEstoqueBO medicamento;
      private int _idPrescricao;
      private int _sequencia;
      private decimal _doseMgPorKgPV;
      private decimal _inclusaoKgPorTon;

      #region Propriedades
      public int IdPrescricao
      {
        get { return _idPrescricao; }
        set
        {
          if (_idPrescricao == value)
            return;
          _idPrescricao = value;
          N(jr.IdPrescricao);
        }
      }

      public int Sequencia
      {
        get { return _sequencia; }
        set
        {
          if (_sequencia == value)
            return;
          _sequencia = value;
          N(jr.Sequencia);
        }
      }

      public int IdMedicamento
      {
        get { return idMedicamento; }
        set
        {
          if (idMedicamento == value)
            return;
          idMedicamento = value;
          N(jr.Medicamento);
          N(jr.IdMedicamento);
          // Dropping the cached medicine makes the next Medicamento read query the new
          // IdMedicamento.
          medicamento = null;
        }
      }

      public decimal DoseMgPorKgPV
      {
        get { return _doseMgPorKgPV; }
        set
        {
          if (decimal.Equals(_doseMgPorKgPV, value))
            return;
          _doseMgPorKgPV = value;
          N(jr.DoseMgPorKgPV);
        }
      }

      public decimal InclusaoKgPorTon
      {
        get { return _inclusaoKgPorTon; }
        set
        {
          if (decimal.Equals(_inclusaoKgPorTon, value))
            return;
          _inclusaoKgPorTon = value;
          N(jr.InclusaoKgPorTon);
        }
      }
      #endregion

      #region Navegação

      public ItemDeEstoqueBO Medicamento
      {
        get
        {
          if (medicamento != null)
            return medicamento;
          // Medicines are looked up among stock items and cached; a missing one throws.
          medicamento = repositorio.ItensDeEstoque.Consulta(idMedicamento);
          if (medicamento == null)
            throw new Exception(string.Format("Medicamento {0} não encontrado!", idMedicamento));
          medicamento.Repositorio = medicamento.Repositorio ?? repositorio;
          return medicamento;
        }
      }
      #endregion

      public void PrescricaoChanged(object sender, PropertyChangedEventArgs e)
      {
        // Other property names are ignored. A sender that is not a
        // PrescricaoDeMedicamentosParaRacaoBO makes the as cast null, and the property read then
        // throws.
        switch (e.PropertyName)
        {
          case "Id":
            IdPrescricao = (sender as PrescricaoDeMedicamentosParaRacaoBO).Id;
            break;
          case "Repositorio":
            repositorio = (sender as PrescricaoDeMedicamentosParaRacaoBO).Repositorio;
            break;
        }
      }
    }
  }
}
