/*
 * Declares the contract for AnimalBO: look one up by integer id or by string codigo, list or save
 * in bulk, and delete through ExcluiAnimaisSemMovimentacao, which takes no arguments.
 */
namespace Domain.interfaces
{
    using Domain.Pecuaria;
    using System.Collections.Generic;

    public interface IAnimalRepository
    {
        List<AnimalBO> ListaAnimais(IEnumerable<int> idsAnimais);
        AnimalBO Consulta(int idAnimal);
        AnimalBO Consulta(string codigo);
        void SalvaAnimal(AnimalBO animal);
        void SalvaAnimais(IEnumerable<AnimalBO> animais);
        void ExcluiAnimaisSemMovimentacao();
    }
}
