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
      foreach(var categoria1 in categorias)
      {
        foreach (var categoria2 in categorias)
        {
          var sensbilidade = new GradeDeSensibilidadeDTO.SensibilidadeDTO
          {
            CategoriaAnterior = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoria1.Id,
              Nome = categoria1.Nome,
            },
            CategoriaSeguinte = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoria2.Id,
              Nome = categoria2.Nome,
            },
            IsExigeLimpezaDeLinha = true
          };
          grade.Sensibilidades.Add(sensbilidade);
        }
      }
      return grade;
    }

    public GradeDeSensibilidadeDTO Assemble(List<CategoriaDeRacaoBO> categorias, GradeDeSensibilidadeBO gradeOriginal, string nomeDoUsuario)
    {
      var sesibilidadesOriginais = gradeOriginal.Sensibilidades.ToDictionary(s => new Tuple<string, string>(s.CategoriaAnterior.Nome, s.CategoriaSeguinte.Nome));
      GradeDeSensibilidadeDTO grade = new GradeDeSensibilidadeDTO()
      {
        IsAtiva = true,
        DataEHoraDeCriacao = DateTime.Now,
        NomeDoUsuarioCriador = nomeDoUsuario,
        NumeroDaVersao = gradeOriginal.NumeroDaVersao + 1,
        Sensibilidades = new List<GradeDeSensibilidadeDTO.SensibilidadeDTO>()
      };
      foreach (var categoria1 in categorias)
      {
        foreach (var categoria2 in categorias)
        {
          var sensibilidadeOriginal = sesibilidadesOriginais.ContainsKey(new Tuple<string, string>(categoria1.Nome, categoria2.Nome)) ? sesibilidadesOriginais[new Tuple<string, string>(categoria1.Nome, categoria2.Nome)] : null;
          var sensbilidade = new GradeDeSensibilidadeDTO.SensibilidadeDTO
          {
            CategoriaAnterior = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoria1.Id,
              Nome = categoria1.Nome
            },
            CategoriaSeguinte = new GradeDeSensibilidadeDTO.CategoriaDTO
            {
              Id = categoria2.Id,
              Nome = categoria2.Nome,
            },
            IsExigeLimpezaDeLinha = sensibilidadeOriginal?.IsExigeLimpezaDeLinha ?? false
          };
          grade.Sensibilidades.Add(sensbilidade);
        }
      }
      return grade;
    }
  }
}
