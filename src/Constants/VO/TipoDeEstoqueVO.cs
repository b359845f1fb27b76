/*
 * Only fuel (Id 2) and veterinary medicine (Id 3) are listed. Tipo returns null for any other Id,
 * such as 1, which marks an item type with no treatment of its own.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Tipos de item de estoque (ItemDeEstoque.IdTipo) que têm tratamento próprio.</summary>
    public sealed class TipoDeEstoqueVO
    {
        public static readonly TipoDeEstoqueVO Combustivel = new TipoDeEstoqueVO(2);
        public static readonly TipoDeEstoqueVO MedicamentoVeterinario = new TipoDeEstoqueVO(3);

        private static readonly List<TipoDeEstoqueVO> todos = new List<TipoDeEstoqueVO> { Combustivel, MedicamentoVeterinario };

        public int Id { get; }

        private TipoDeEstoqueVO(int id)
        {
            Id = id;
        }

        public static TipoDeEstoqueVO Tipo(int id)
        {
            return todos.FirstOrDefault(t => t.Id == id);
        }
    }
}
