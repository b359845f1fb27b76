/*
 * Holds a storage location's editable data behind setters. Each setter stores a new value only
 * when it differs from the current one, then passes the matching jr member to ln. Atualiza copies
 * a LocalDeArmazenagemDTO through those same setters, so fields that already match the DTO cause
 * no ln calls. The state registration is kept as text. Its InscricaoEstadualBO is loaded from the
 * repository on first read and cached until that text changes.
 */
using DataTransfer.DTO;
using Domain.Vendas;
using System;
using System.Collections.Generic;

namespace Domain.Estoques
{
  public class LocalDeArmazenagemBO : BasicBO
  {
    private string inscricaoEstadual;
    /// <summary>
    /// Cache for the InscricaoEstadualBO getter; null means either not loaded yet or cleared by the
    /// InscricaoEstadual setter.
    /// </summary>
    private InscricaoEstadualBO inscricaoEstadualBO;
    private int idEmpresa;
    private string nome;
    private int? idUnidadeDeNegocio;
    private bool armazenaGraos;
    private bool armazenaInsumos;
    private bool armazenaCombustivel;
    private bool armazenaRacoes;
    private bool calculaCustosDeArmazenagem;
    private int? codigoNuntec;
    private List<int> idsUsuariosAutorizados;

    #region Propriedades

    public int IdEmpresa
    {
      get => this.idEmpresa;
      set
      {
        if (this.idEmpresa == value)
          return;
        this.idEmpresa = value;
        this.ln(jr.IdEmpresa);
      }
    }

    public string Nome
    {
      get => this.nome;
      set
      {
        // Ordinal comparison treats any difference in case or accents as a change, and two nulls
        // count as equal.
        if (string.Equals(this.nome, value, StringComparison.Ordinal))
          return;
        this.nome = value;
        this.ln(jr.Nome);
      }
    }

    public int? IdUnidadeDeNegocio
    {
      get => this.idUnidadeDeNegocio;
      set
      {
        // Lifted nullable comparison: null to null returns early, while null to a number counts as
        // a change.
        if (this.idUnidadeDeNegocio == value)
          return;
        this.idUnidadeDeNegocio = value;
        this.ln(jr.IdUnidadeDeNegocio);
      }
    }

    public bool ArmazenaGraos
    {
      get => this.armazenaGraos;
      set
      {
        if (this.armazenaGraos == value)
          return;
        this.armazenaGraos = value;
        this.ln(jr.ArmazenaGraos);
      }
    }

    public bool ArmazenaInsumos
    {
      get => this.armazenaInsumos;
      set
      {
        if (this.armazenaInsumos == value)
          return;
        this.armazenaInsumos = value;
        this.ln(jr.ArmazenaInsumos);
      }
    }

    public bool ArmazenaCombustivel
    {
      get => this.armazenaCombustivel;
      set
      {
        if (this.armazenaCombustivel == value)
          return;
        this.armazenaCombustivel = value;
        this.ln(jr.ArmazenaCombustivel);
      }
    }

    public bool ArmazenaRacoes
    {
      get => this.armazenaRacoes;
      set
      {
        if (this.armazenaRacoes == value)
          return;
        this.armazenaRacoes = value;
        this.ln(jr.ArmazenaRacoes);
      }
    }

    public bool CalculaCustosDeArmazenagem
    {
      get => this.calculaCustosDeArmazenagem;
      set
      {
        if (this.calculaCustosDeArmazenagem == value)
          return;
        this.calculaCustosDeArmazenagem = value;
        this.ln(jr.CalculaCustosDeArmazenagem);
      }
    }

    public string InscricaoEstadual
    {
      get => this.inscricaoEstadual;
      set
      {
        if (string.Equals(this.inscricaoEstadual, value, StringComparison.Ordinal))
          return;
        this.inscricaoEstadual = value;
        this.ln(jr.InscricaoEstadualBO);
        this.ln(jr.InscricaoEstadual);
        // Dropping the cached object makes the next read of InscricaoEstadualBO query the
        // repository with the new text instead of returning the object loaded for the old one.
        this.inscricaoEstadualBO = null;
      }
    }

    public InscricaoEstadualBO InscricaoEstadualBO
    {
      get
      {
        InscricaoEstadualBO inscricaoCarregada = this.inscricaoEstadualBO;
        if (inscricaoCarregada != null)
          return inscricaoCarregada;
        // A null or empty registration returns null without touching the repository, so this
        // getter works even when repositorio is unset.
        if (string.IsNullOrEmpty(this.inscricaoEstadual))
          return null;
        // With a registration to look up but no repository, the getter throws instead of returning
        // null.
        if (this.repositorio == null)
          throw new Exception("Falha ao acessar o repositório de inscrições estaduais!");
        InscricaoEstadualBO inscricaoConsultada = this.repositorio.InscricoesEstaduais.Consulta(this.inscricaoEstadual);
        // A failed lookup is not cached, so each later read queries the repository again.
        if (inscricaoConsultada == null)
          return null;
        // The loaded object receives this object's repository before being cached and returned.
        inscricaoConsultada.Repositorio = this.repositorio;
        return this.inscricaoEstadualBO = inscricaoConsultada;
      }
    }

    public int? CodigoNuntec
    {
      get => this.codigoNuntec;
      set
      {
        if (this.codigoNuntec == value)
          return;
        this.codigoNuntec = value;
        this.ln(jr.CodigoNuntec);
      }
    }

    public List<int> IdsUsuariosAutorizados
    {
      get => this.idsUsuariosAutorizados;
      set
      {
        // object.Equals on lists compares references. Assigning a different list with the same IDs
        // still counts as a change. Adding or removing items in the current list goes through no
        // setter at all.
        if (object.Equals(this.idsUsuariosAutorizados, value))
          return;
        this.idsUsuariosAutorizados = value;
        this.ln(jr.IdsUsuariosAutorizados);
      }
    }

    #endregion

    #region Métodos

    /// <summary>
    /// Copies every DTO field through the property setters, so only differing values reach ln. A
    /// new InscricaoEstadual also clears the cached InscricaoEstadualBO. A null localDTO throws
    /// NullReferenceException.
    /// </summary>
    public void Atualiza(LocalDeArmazenagemDTO localDTO)
    {
      this.ArmazenaCombustivel = localDTO.ArmazenaCombustivel;
      this.ArmazenaGraos = localDTO.ArmazenaGraos;
      this.ArmazenaInsumos = localDTO.ArmazenaInsumos;
      this.ArmazenaRacoes = localDTO.ArmazenaRacoes;
      this.CalculaCustosDeArmazenagem = localDTO.CalculaCustosDeArmazenagem;
      this.CodigoNuntec = localDTO.CodigoNuntec;
      this.IdEmpresa = localDTO.IdEmpresa;
      this.IdUnidadeDeNegocio = localDTO.IdUnidadeDeNegocio;
      this.IdsUsuariosAutorizados = localDTO.IdsUsuariosAutorizados;
      this.InscricaoEstadual = localDTO.InscricaoEstadual;
      this.Nome = localDTO.Nome;
      this.TimeStamp = localDTO.TimeStamp;
    }

    #endregion
  }
}
