/*
 * Storage for FichaDeEstoqueBO keyed by location, stock item and optional lot, with every read
 * taking a dataInicial. Lists vary the items, vary the locations, or take FichaDeEstoqueBO.Chave
 * keys; saves take one or many.
 */
using System;
using Domain.Estoques;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IFichaDeEstoqueRepository
  {
    FichaDeEstoqueBO ConsultaFicha(int idLocalDeArmazenagem, int idItemDeEstoque, int? idLote, DateTime dataInicial);

    List<FichaDeEstoqueBO> ListaFichas(int idLocalDeArmazenagem, IEnumerable<int> idsItensDeEstoque, DateTime dataInicial);

    List<FichaDeEstoqueBO> ListaFichas(IEnumerable<int> idsLocaisDeArmazenagem, int idItemDeEstoque, int? idLote, DateTime dataInicial);

    List<FichaDeEstoqueBO> ListaFichas(IEnumerable<FichaDeEstoqueBO.Chave> chaves, DateTime dataInicial);

    void SalvaFicha(FichaDeEstoqueBO ficha);

    void SalvaFichas(IEnumerable<FichaDeEstoqueBO> fichas);
  }
}
