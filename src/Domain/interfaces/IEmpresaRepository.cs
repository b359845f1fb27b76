/*
 * Storage for EmpresaBO: look up by id or by CNPJ/CPF string, list all, the permitted ones, the
 * distinct ones, or by CNPJ/CPF, then save and delete.
 */
using Domain.ContabilidadeGerencial;
using System;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IEmpresaRepository
  {
    EmpresaBO ConsultaEmpresa(int id);

    EmpresaBO ConsultaEmpresaPeloCnpjCpf(String cnpjCpf);

    EmpresaBO ConsultaEmpresaSemUsarCache(int id);

    List<EmpresaBO> ListaEmpresas();

    List<EmpresaBO> ListaEmpresasPermitidas();

    List<EmpresaBO> ListaEmpresasPermitidas(IEnumerable<int> ids);

    List<EmpresaBO> ListaEmpresasDistintas(IEnumerable<int> ids);

    List<EmpresaBO> ListaEmpresasPeloCnpjCpf(String cnpjCpf);
    
    /// <summary>
    /// Returns only the ids, whereas ListaEmpresasPermitidas returns full EmpresaBO objects.
    /// </summary>
    List<int> ListaIdsDasEmpresasPermitidas();
    
    void SalvaEmpresa(EmpresaBO empresa);

    void ExcluiEmpresa(int id);
  }
}
