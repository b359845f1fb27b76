/*
 * Declares CriaPool with no arguments, lookup of CategoriaDeRacaoBO by id, and a list of the
 * active ones.
 */
namespace Domain.interfaces
{
    using Domain.Racoes;
    using System.Collections.Generic;

    public interface ICategoriaDeRacaoRepository
    {
        void CriaPool();
        CategoriaDeRacaoBO ConsultaCategoria(int idCategoria);
        List<CategoriaDeRacaoBO> ListaCategoriasAtivas();
    }
}
