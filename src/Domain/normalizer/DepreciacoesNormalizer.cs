/*
 * Moves the repeated company, category, business unit, ledger account and cost center details out
 * of each depreciation item into shared lookup lists on the DTO, and puts them back. Normalize
 * walks Itens once and keeps one entry per id in a dictionary for each kind. It then writes each
 * dictionary's values onto the DTO. Denormalize reads only those lists, so they must be filled, as
 * Normalize does, before it runs. It builds id-keyed dictionaries from them and fills every item's
 * name, code and classification fields.
 */
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;

namespace Domain.normalizer
{
  public static class DepreciacoesNormalizer
  {
    /// <summary>
    /// Only collects distinct lookup entries by id and leaves the item fields as they are, so item
    /// data is copied into the lists, not cleared.
    /// </summary>
    public static void Normalize(this DepreciacoesDTO depreciacoes)
    {
      // The first item seen with a given id decides the stored name; later items with the same id
      // but a different name are ignored.
      Dictionary<int, GenericoVO> empresas = new Dictionary<int, GenericoVO>();
      Dictionary<int, GenericoVO> categorias = new Dictionary<int, GenericoVO>();
      Dictionary<int, GenericoVO> unidadesDeNegocio = new Dictionary<int, GenericoVO>();
      // Asset accounts and depreciation accounts share this one dictionary. An id used as both
      // appears once, built from whichever item came first. For example, account 7 as asset
      // account in item 1 and as depreciation account in item 2 yields one entry taken from item
      // 1.
      Dictionary<int, ContaContabilVO> contasContabeis = new Dictionary<int, ContaContabilVO>();
      Dictionary<int, GenericoVO> centrosDeCustos = new Dictionary<int, GenericoVO>();

      foreach (DepreciacaoDTO depreciacao in depreciacoes.Itens)
      {
        if (!empresas.ContainsKey(depreciacao.IdEmpresa))
        {
          empresas.Add(depreciacao.IdEmpresa, new GenericoVO(depreciacao.IdEmpresa, depreciacao.NomeDaEmpresa));
        }

        if (!categorias.ContainsKey(depreciacao.IdCategoria))
        {
          categorias.Add(depreciacao.IdCategoria, new GenericoVO(depreciacao.IdCategoria, depreciacao.NomeDaCategoria));
        }

        // Business unit is optional; items with a null id add nothing to that list.
        if (depreciacao.IdUnidadeDeNegocio != null)
        {
          if (!unidadesDeNegocio.ContainsKey((int)depreciacao.IdUnidadeDeNegocio))
          {
            unidadesDeNegocio.Add((int)depreciacao.IdUnidadeDeNegocio, new GenericoVO((int)depreciacao.IdUnidadeDeNegocio, depreciacao.NomeDaUnidadeDeNegocio));
          }
        }

        if (!contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado))
        {
          contasContabeis.Add(
            depreciacao.IdContaContabilImobilizado,
            new ContaContabilVO(
              depreciacao.IdContaContabilImobilizado,
              depreciacao.CodigoReduzidoDaContaContabilImobilizado,
              depreciacao.ClassificacaoDaContaContabilImobilizado,
              depreciacao.NomeDaContaContabilImobilizado
              )
          );
        }

        // Depreciation account is optional. When its id is set, its reduced code must be set as
        // well, since the (int) cast throws on a null value.
        if (depreciacao.IdContaContabilDepreciacao != null)
        {
          if (!contasContabeis.ContainsKey((int)depreciacao.IdContaContabilDepreciacao))
          {
            contasContabeis.Add((int)depreciacao.IdContaContabilDepreciacao,
                new ContaContabilVO(
                    (int)depreciacao.IdContaContabilDepreciacao,
                    (int)depreciacao.CodigoReduzidoDaContaContabilDepreciacao,
                    depreciacao.ClassificacaoDaContaContabilDepreciacao,
                    depreciacao.NomeDaContaContabilDepreciacao)
            );
          }
        }

        // Cost center is optional in the same way; a null id adds nothing.
        if (depreciacao.IdCentroDeCustoDepreciacao != null)
        {
          if (!centrosDeCustos.ContainsKey((int)depreciacao.IdCentroDeCustoDepreciacao))
          {
            centrosDeCustos.Add(
              (int)depreciacao.IdCentroDeCustoDepreciacao,
              new GenericoVO((int)depreciacao.IdCentroDeCustoDepreciacao, depreciacao.NomeDoCentroDeCustoDepreciacao)
            );
          }
        }
      }

      // These lists replace whatever the DTO held before; with empty Itens all five become empty
      // lists.
      depreciacoes.Empresas = empresas.Values.ToList();
      depreciacoes.Categorias = categorias.Values.ToList();
      depreciacoes.UnidadesDeNegocio = unidadesDeNegocio.Values.ToList();
      depreciacoes.ContasContabeis = contasContabeis.Values.ToList();
      depreciacoes.CentrosDeCustos = centrosDeCustos.Values.ToList();

    }

    /// <summary>
    /// Each lookup list must be non-null and hold unique ids, otherwise ToDictionary throws.
    /// </summary>
    public static void Denormalize(this DepreciacoesDTO depreciacoes)
    {
      Dictionary<int, GenericoVO> empresas = depreciacoes.Empresas.ToDictionary(e => e.Id);
      Dictionary<int, GenericoVO> categorias = depreciacoes.Categorias.ToDictionary(e => e.Id);
      Dictionary<int, GenericoVO> unidadesDeNegocio = depreciacoes.UnidadesDeNegocio.ToDictionary(e => e.Id);
      Dictionary<int, ContaContabilVO> contasContabeis = depreciacoes.ContasContabeis.ToDictionary(e => e.Id);
      Dictionary<int, GenericoVO> centrosDeCustos = depreciacoes.CentrosDeCustos.ToDictionary(e => e.Id);

      foreach (DepreciacaoDTO depreciacao in depreciacoes.Itens)
      {
        // An id missing from its list writes null, or 0 for reduced codes, so any value already on
        // the item is overwritten rather than kept.
        depreciacao.NomeDaEmpresa = empresas.ContainsKey(depreciacao.IdEmpresa) ? empresas[depreciacao.IdEmpresa].Nome : null;
        depreciacao.NomeDaCategoria = categorias.ContainsKey(depreciacao.IdCategoria) ? categorias[depreciacao.IdCategoria].Nome : null;
        depreciacao.NomeDaUnidadeDeNegocio = depreciacao.IdUnidadeDeNegocio != null && unidadesDeNegocio.ContainsKey((int)depreciacao.IdUnidadeDeNegocio) ? unidadesDeNegocio[(int)depreciacao.IdUnidadeDeNegocio].Nome : null;
        depreciacao.CodigoReduzidoDaContaContabilImobilizado = contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado) ? contasContabeis[depreciacao.IdContaContabilImobilizado].CodigoReduzido : 0;
        depreciacao.ClassificacaoDaContaContabilImobilizado = contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado) ? contasContabeis[depreciacao.IdContaContabilImobilizado].Classificacao : null;
        depreciacao.NomeDaContaContabilImobilizado = contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado) ? contasContabeis[depreciacao.IdContaContabilImobilizado].Nome : null;
        // A null depreciation account id and an id not in the list are treated alike: code 0,
        // classification and name null.
        depreciacao.CodigoReduzidoDaContaContabilDepreciacao = depreciacao.IdContaContabilDepreciacao == null || !contasContabeis.ContainsKey((int)depreciacao.IdContaContabilDepreciacao) ? 0 : contasContabeis[(int)depreciacao.IdContaContabilDepreciacao].CodigoReduzido;
        depreciacao.ClassificacaoDaContaContabilDepreciacao = depreciacao.IdContaContabilDepreciacao == null || !contasContabeis.ContainsKey((int)depreciacao.IdContaContabilDepreciacao) ? null : contasContabeis[(int)depreciacao.IdContaContabilDepreciacao].Classificacao;
        depreciacao.NomeDaContaContabilDepreciacao = depreciacao.IdContaContabilDepreciacao == null || !contasContabeis.ContainsKey((int)depreciacao.IdContaContabilDepreciacao) ? null : contasContabeis[(int)depreciacao.IdContaContabilDepreciacao].Nome;
        // Cost center follows the same rule: a null or unknown id gives a null name.
        depreciacao.NomeDoCentroDeCustoDepreciacao = depreciacao.IdCentroDeCustoDepreciacao == null || !centrosDeCustos.ContainsKey((int)depreciacao.IdCentroDeCustoDepreciacao) ? null : centrosDeCustos[(int)depreciacao.IdCentroDeCustoDepreciacao].Nome;
      }
    }

  }
}
