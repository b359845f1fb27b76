/*
 * Keeps a sensitivity grid's version, creation time, creator and active flag as change-reporting
 * properties, plus its list of pair entries. AdicionaSensibilidade adds an entry, hands it the
 * grid's repository and subscribes it to the grid's PropertyChanged, so later "Id" or
 * "Repositorio" notices from the grid reach every entry. Atualiza reloads the grid from a DTO by
 * replacing all entries. Each entry resolves its categories lazily and caches them.
 */
using System.Collections.Generic;
using DataTransfer;
using DataTransfer.DTO;
using System;
using System.ComponentModel;
using System.Linq;

namespace Domain.Racoes
{
  public class GradeDeSensibilidadeBO : BasicBO
  {
    private int numeroDaVersao;
    private DateTime dataEHoraDeCriacao;
    private string nomeDoUsuarioCriador;
    private bool isAtiva;

    public int NumeroDaVersao {
      get { return this.numeroDaVersao; }
      set {
        if (this.numeroDaVersao == value)
          return;
        this.numeroDaVersao = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.NumeroDaVersao);
      }}
    public DateTime DataEHoraDeCriacao {
      get { return this.dataEHoraDeCriacao; }
      set {
          if (DateTime.Equals(this.dataEHoraDeCriacao, value))
            return;
          this.dataEHoraDeCriacao = value;
          this.SinalizaPropriedadeAlterada(NomesDasPropriedades.DataEHoraDeCriacao);
      }}
    public string NomeDoUsuarioCriador {
      get { return this.nomeDoUsuarioCriador; }
      set {
          if (String.Equals(this.nomeDoUsuarioCriador, value))
            return;
          this.nomeDoUsuarioCriador = value;
          this.SinalizaPropriedadeAlterada(NomesDasPropriedades.NomeDoUsuarioCriador);
      }}
    public bool IsAtiva {
      get { return this.isAtiva; }
      set {
          if (this.isAtiva == value)
            return;
          this.isAtiva = value;
          this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IsAtiva);
      }}
    
    /// <summary>
    /// Only entries added through AdicionaSensibilidade get the repository and the subscription;
    /// adding to this list directly skips both.
    /// </summary>
    public List<SensibilidadeBO> Sensibilidades { get; } = new List<SensibilidadeBO>();

    /// <summary>
    /// IdGrade is not set here; it follows the grid's Id only when the grid later reports an "Id"
    /// change.
    /// </summary>
    public void AdicionaSensibilidade(SensibilidadeBO sensibilidade)
    {
      this.Sensibilidades.Add(sensibilidade);
      
      sensibilidade.Repositorio = this.repositorio;
      
      this.PropertyChanged += sensibilidade.GradeChanged;
    }

    public void AdicionaSensibilidades(IEnumerable<SensibilidadeBO> sensibilidadesAAdicionar)
    {
      foreach(var configuracao in sensibilidadesAAdicionar)
        this.AdicionaSensibilidade(configuracao);
    }

    /// <summary>
    /// Unsubscribing first stops the removed entry from tracking the grid's later Id or repository
    /// changes.
    /// </summary>
    public void RemoveSensibilidade(SensibilidadeBO sensibilidade)
    {
      this.PropertyChanged -= sensibilidade.GradeChanged;
      
      this.Sensibilidades.Remove(sensibilidade);
    }

    public void RemoveSensibilidades()
    {
      // Works over a ToList snapshot, because removing from the list while enumerating it directly
      // would throw InvalidOperationException.
      foreach(var configuracao in this.Sensibilidades.ToList())
        this.RemoveSensibilidade(configuracao);
    }

    /// <summary>
    /// Overwrites the header fields from the DTO, with each setter reporting only real changes. It
    /// then discards all current entries and rebuilds them from the DTO's pairs. The grid's own Id
    /// is not copied.
    /// </summary>
    public void Atualiza(GradeDeSensibilidadeDTO gradeDTO)
    {
      this.DataEHoraDeCriacao = gradeDTO.DataEHoraDeCriacao;
      this.IsAtiva = gradeDTO.IsAtiva;
      this.NomeDoUsuarioCriador = gradeDTO.NomeDoUsuarioCriador;
      this.NumeroDaVersao = gradeDTO.NumeroDaVersao;
      this.TimeStamp = gradeDTO.TimeStamp;
      this.RemoveSensibilidades();
      foreach (var sensibilidade in gradeDTO.Sensibilidades)
      {
        var sensibilidadeBO = new SensibilidadeBO
        {
          Id = sensibilidade.Id,
          IdCategoriaAnterior = sensibilidade.CategoriaAnterior.Id,
          IdCategoriaSeguinte = sensibilidade.CategoriaSeguinte.Id,
          IdGrade = sensibilidade.IdGrade,
          IsExigeLimpezaDeLinha = sensibilidade.IsExigeLimpezaDeLinha
        };
        this.AdicionaSensibilidade(sensibilidadeBO);
      }
    }

    /// <summary>
    /// Links a previous and a following category id with a boolean flag, and records the owning
    /// grid's id in IdGrade.
    /// </summary>
    public class SensibilidadeBO : BasicBO
    {
      private int idCategoriaAnterior;
      private int idCategoriaSeguinte;
      private CategoriaDeRacaoBO categoriaAnterior;
      private CategoriaDeRacaoBO categoriaSeguinte;
      private int idGrade;
      private bool isExigeLimpezaDeLinha;

      public int IdGrade { get { return this.idGrade; } set {
        if (this.idGrade == value)
          return;
        this.idGrade = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IdGrade);
      } }
      public int IdCategoriaAnterior { get { return this.idCategoriaAnterior; } set {
        if (this.idCategoriaAnterior == value)
          return;
        this.idCategoriaAnterior = value;
        // Both names are reported because both the object and the id view changed. The cache is
        // then dropped, so the next CategoriaAnterior read reloads from the new id.
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.CategoriaAnterior);
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IdCategoriaAnterior);
        this.categoriaAnterior = null;
      } }
      public int IdCategoriaSeguinte { get { return this.idCategoriaSeguinte; } set {
        if (this.idCategoriaSeguinte == value)
          return;
        this.idCategoriaSeguinte = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.CategoriaSeguinte);
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IdCategoriaSeguinte);
        this.categoriaSeguinte = null;
      } }
      public bool IsExigeLimpezaDeLinha { get { return this.isExigeLimpezaDeLinha; } set {
        if (this.isExigeLimpezaDeLinha == value)
          return;
        this.isExigeLimpezaDeLinha = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IsExigeLimpezaDeLinha);
      } }

      /// <summary>
      /// Loads the category on first read through the repository and caches it. repositorio must be
      /// set or the access throws NullReferenceException, and an id with no category throws
      /// Exception. A loaded category without a repository inherits this entry's.
      /// </summary>
      public CategoriaDeRacaoBO CategoriaAnterior { get {
        if (this.categoriaAnterior != null)
          return this.categoriaAnterior;
        this.categoriaAnterior = this.repositorio.CategoriasDeRacoes.ConsultaCategoria(this.idCategoriaAnterior);
        if (this.categoriaAnterior == null)
          throw new Exception($"Categoria {this.idCategoriaAnterior} não encontrada!");
        this.categoriaAnterior.Repositorio = this.categoriaAnterior.Repositorio ?? this.repositorio;
        return this.categoriaAnterior;
      } }

      public CategoriaDeRacaoBO CategoriaSeguinte { get {
        if (this.categoriaSeguinte != null)
          return this.categoriaSeguinte;
        this.categoriaSeguinte = this.repositorio.CategoriasDeRacoes.ConsultaCategoria(this.idCategoriaSeguinte);
        if (this.categoriaSeguinte == null)
          throw new Exception($"Categoria {this.idCategoriaSeguinte} não encontrada!");
        this.categoriaSeguinte.Repositorio = this.categoriaSeguinte.Repositorio ?? this.repositorio;
        return this.categoriaSeguinte;
      } }

      /// <summary>
      /// An "Id" notice copies the grid's Id into IdGrade, and a "Repositorio" notice copies its
      /// repository; other names are ignored. The as-cast yields null for any other sender type,
      /// which then throws on access.
      /// </summary>
      public void GradeChanged(object sender, PropertyChangedEventArgs e)
      {
        switch (e.PropertyName)
        {
          case "Id":
            this.IdGrade = (sender as GradeDeSensibilidadeBO).Id;
            break;
          case "Repositorio":
            this.repositorio = (sender as GradeDeSensibilidadeBO).Repositorio;
            break;
        }
      }
    }
  }
}
