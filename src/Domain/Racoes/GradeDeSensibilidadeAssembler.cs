/*
 * Builds new versions of the sensitivity grid as DTOs from a list of feed categories, with one
 * entry for every ordered pair of categories, including each category paired with itself. The
 * first overload starts at version 1 with every pair flagged true. The second copies each pair's
 * flag from an existing grid, matched by category names, and numbers the result one above it. Both
 * stamp the local time and the creating user, and mark the grid active.
 */
using DataTransfer.DTO;
using System.Linq;
using System;
using System.Collections.Generic;
using DataTransfer;

namespace Domain.Racoes
{
  public class GradeDeSensibilidadeAssembler
  {
    public GradeDeSensibilidadeDTO Assemble(List<CategoriaDeRacaoBO> categorias, string nomeDoUsuario)
    {
      GradeDeSensibilidadeDTO grade = new GradeDeSensibilidadeDTO()
      {
        IsAtiva = true,
        DataEHoraDeCriacao = DateTime.Now,
        NomeDoUsuarioCriador = nomeDoUsuario,
        NumeroDaVersao = 1,
        Sensibilidades = new List<GradeDeSensibilidadeDTO.SensibilidadeDTO>()
      };
      // The nested loops visit every ordered pair, so categories A, B and C give 9 entries, A→A
      // through C→C.
      foreach(var categoriaAnterior in categorias)
      {
        foreach (var categoriaSeguinte in categorias)
        {
          var sensibilidade = new GradeDeSensibilidadeDTO.SensibilidadeDTO
          {
            CategoriaAnterior = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoriaAnterior.Id,
              Nome = categoriaAnterior.Nome,
            },
            CategoriaSeguinte = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoriaSeguinte.Id,
              Nome = categoriaSeguinte.Nome,
            },
            IsExigeLimpezaDeLinha = true
          };
          grade.Sensibilidades.Add(sensibilidade);
        }
      }
      return grade;
    }

    public GradeDeSensibilidadeDTO Assemble(List<CategoriaDeRacaoBO> categorias, GradeDeSensibilidadeBO gradeOriginal, string nomeDoUsuario)
    {
      // Keys are the (previous, following) category names, so pairs match by name,
      // case-sensitively, not by Id. Two original entries with the same names make ToDictionary
      // throw ArgumentException. Reading each entry's categories may call the repository and throw
      // if a category is missing.
      var sensibilidadesOriginais = gradeOriginal.Sensibilidades.ToDictionary(s => new Tuple<string, string>(s.CategoriaAnterior.Nome, s.CategoriaSeguinte.Nome));
      GradeDeSensibilidadeDTO grade = new GradeDeSensibilidadeDTO()
      {
        IsAtiva = true,
        DataEHoraDeCriacao = DateTime.Now,
        NomeDoUsuarioCriador = nomeDoUsuario,
        NumeroDaVersao = gradeOriginal.NumeroDaVersao + 1,
        Sensibilidades = new List<GradeDeSensibilidadeDTO.SensibilidadeDTO>()
      };
      foreach (var categoriaAnterior in categorias)
      {
        foreach (var categoriaSeguinte in categorias)
        {
          // A pair absent from the original grid, such as one with a newly added category, yields
          // null here, and its flag then falls back to false, unlike the true default of the first
          // overload.
          var sensibilidadeOriginal = sensibilidadesOriginais.ContainsKey(new Tuple<string, string>(categoriaAnterior.Nome, categoriaSeguinte.Nome)) ? sensibilidadesOriginais[new Tuple<string, string>(categoriaAnterior.Nome, categoriaSeguinte.Nome)] : null;
          var sensibilidade = new GradeDeSensibilidadeDTO.SensibilidadeDTO
          {
            CategoriaAnterior = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoriaAnterior.Id,
              Nome = categoriaAnterior.Nome
            },
            CategoriaSeguinte = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoriaSeguinte.Id,
              Nome = categoriaSeguinte.Nome,
            },
            IsExigeLimpezaDeLinha = sensibilidadeOriginal?.IsExigeLimpezaDeLinha ?? false
          };
          grade.Sensibilidades.Add(sensibilidade);
        }
      }
      return grade;
    }
  }
}
