/*
 * Contract to fetch a ControleNotasFiscaisBO by company id, note type and serie, and to save one.
 */
using System;
using Domain.Servicos;

namespace Domain.interfaces
{
  public interface IControleNotasFiscaisRepository
  {
    ControleNotasFiscaisBO Consulta(int idEmpresa, String tipoDeNota, String serie);

    void Salva(ControleNotasFiscaisBO controle);
  }
}
