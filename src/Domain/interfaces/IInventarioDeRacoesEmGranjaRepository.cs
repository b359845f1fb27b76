/*
 * Contract to look up, save and delete an InventarioDeRacoesEmGranjaBO, keyed by the int inventory
 * id.
 */
using Domain.Racoes;

namespace Domain.interfaces
{
    public interface IInventarioDeRacoesEmGranjaRepository
    {
        InventarioDeRacoesEmGranjaBO Consulta(int idInventario);
        void Salva(InventarioDeRacoesEmGranjaBO inventario);
        void Exclui(int idInventario);
    }
}
