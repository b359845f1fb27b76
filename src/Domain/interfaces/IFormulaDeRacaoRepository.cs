/*
 * Storage for FormulaDeRacaoBO: list all, by product, or those vigentes at a date; look up by id
 * or the vigente formula of a product; save and delete. CriaPoolDeFormulasVigentes takes no date.
 */
using System.Collections.Generic;
using Domain.Racoes;
using System;

namespace Domain.interfaces
{
  public interface IFormulaDeRacaoRepository
  {
    void CriaPoolDeFormulasVigentes();

    List<FormulaDeRacaoBO> ListaFormulas();

    List<FormulaDeRacaoBO> ListaFormulasDoProduto(int idProduto);

    List<FormulaDeRacaoBO> ListaFormulasVigentes(DateTime dataDeReferencia);

    FormulaDeRacaoBO ConsultaFormula(int idFormula);

    FormulaDeRacaoBO ConsultaFormulaVigente(int idProduto);

    void SalvaFormula(FormulaDeRacaoBO formula);

    void ExcluiFormula(int idFormula);
  }
}
