/*
 * Contract that lists MovimentosDeAnimalDTO.Item entries for an animal. Deleting one movement
 * needs both the movement id and the animal id.
 */
using DataTransfer.DTO;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IMovimentoDeAnimalRepository
    {
        List<MovimentosDeAnimalDTO.Item> Lista(int idAnimal);
        void Exclui(int idMovimento, int idAnimal);
    }
}
