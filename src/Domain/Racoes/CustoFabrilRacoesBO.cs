/*
 * Holds one Valor per IdGranja, Ano and Mes, filled from a DTO through Atualiza. Each setter
 * returns early when the value is unchanged and otherwise stores it and calls N, so Atualiza calls
 * N only for fields that differ.
 */
using System;
using System.Data.Linq;
using DataTransfer.DTO;
using Infra;
using Infra.TypeExtension;

namespace Domain.Racoes
{
  public class CustoFabrilRacoesBO : BasicBO
  {
    private int _idGranja;
    private int _ano;
    private int _mes;
    private decimal _valor;

    #region Propriedades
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

    public int Ano
    {
      get { return _ano; }
      set
      {
        if (_ano == value)
          return;
        _ano = value;
        // AnoEMes is derived from Ano, so N is called for it too.
        N(jr.AnoEMes);
        N(jr.Ano);
      }
    }

    public int Mes
    {
      get { return _mes; }
      set
      {
        if (_mes == value)
          return;
        _mes = value;
        N(jr.AnoEMes);
        N(jr.Mes);
      }
    }

    public decimal Valor
    {
      get { return _valor; }
      set
      {
        if (decimal.Equals(_valor, value))
          return;
        _valor = value;
        N(jr.Valor);
      }
    }
    #endregion

    public int AnoEMes
    {
      // Joins Ano with Mes padded to two digits and passes the text to ToInt: Ano 24, Mes 7 gives
      // "2407". The padding keeps 24/11 ("2411") apart from 241/1 ("24101").
      get { return string.Format("{0}{1:00}", Ano, Mes).ToInt(); }
    }

    public void Atualiza(CustosFabrisRacoesDTO.CustoDTO dto)
    {
      Ano = dto.Ano;
      IdGranja = dto.IdGranja;
      Mes = dto.Mes;
      Valor = dto.Valor;
    }
  }
}
