/*
 * Holds one supplier equivalence entry: an IdFornecedor, a Classe and Valor pair, and an
 * IdEquivalente. Each setter returns early when the value is unchanged and otherwise stores it and
 * calls ln with the matching jr member.
 */
using System;
using System.Xml.Serialization;
using Domain;

namespace Domain.Estoques
{
  public class EquivalenciaFornecedorBO : BasicBO
  {
    public int IdFornecedor
    {
      get { return idFornecedor; }
      set
      {
        if (idFornecedor == value) return;
        idFornecedor = value;
        ln(jr.IdFornecedor);
      }
    }

    public String Classe
    {
      get { return classe; }
      set
      {
        // Ordinal, null-safe comparison: null to null is ignored, null to empty string is a
        // change.
        if (string.Equals(classe, value)) return;
        classe = value;
        ln(jr.Classe);
      }
    }

    public String Valor
    {
      get { return valor; }
      set
      {
        if (string.Equals(valor, value)) return;
        valor = value;
        ln(jr.Valor);
      }
    }

    public int IdEquivalente
    {
      get { return idEquivalente; }
      set
      {
        if (idEquivalente == value) return;
        idEquivalente = value;
        ln(jr.IdEquivalente);
      }
    }

    private int idFornecedor;
    private string classe;
    private string valor;
    private int idEquivalente;

    /// <summary>
    /// Copies all four fields through the setters, so only those that differ from the DTO item call
    /// ln.
    /// </summary>
    public void Atualiza(DataTransfer.DTO.EquivalenciasFornecedorDTO.Item equivalenciaDTO)
    {
      Classe           = equivalenciaDTO.Classe;
      IdEquivalente    = equivalenciaDTO.IdEquivalente;
      IdFornecedor     = equivalenciaDTO.IdFornecedor;
      Valor            = equivalenciaDTO.Valor;
    }
  }
}
