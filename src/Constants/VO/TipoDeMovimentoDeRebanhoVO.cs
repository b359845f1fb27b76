/*
 * Three fixed movement types: weighing with Id 1 is "Neutra", transfer in with Id 2 is "Entrada",
 * and transfer out with Id 3 is "Saída". Tipo resolves an Id to its type, or to null for any other
 * Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Tipos de movimento de rebanho e a natureza ("Entrada", "Saída") de cada um.</summary>
    public sealed class TipoDeMovimentoDeRebanhoVO
    {
        public static readonly TipoDeMovimentoDeRebanhoVO Pesagem = new TipoDeMovimentoDeRebanhoVO(1, "Neutra");
        public static readonly TipoDeMovimentoDeRebanhoVO EntradaPorTransferencia = new TipoDeMovimentoDeRebanhoVO(2, "Entrada");
        public static readonly TipoDeMovimentoDeRebanhoVO SaidaPorTransferencia = new TipoDeMovimentoDeRebanhoVO(3, "Saída");

        private static readonly List<TipoDeMovimentoDeRebanhoVO> todos = new List<TipoDeMovimentoDeRebanhoVO> { Pesagem, EntradaPorTransferencia, SaidaPorTransferencia };

        public int Id { get; }
        /// <summary>
        /// Plain text, including the accent in "Saída", so any comparison with it must use the
        /// exact same spelling.
        /// </summary>
        public string Natureza { get; }

        private TipoDeMovimentoDeRebanhoVO(int id, string natureza)
        {
            Id = id;
            Natureza = natureza;
        }

        public static TipoDeMovimentoDeRebanhoVO Tipo(int id)
        {
            return todos.FirstOrDefault(t => t.Id == id);
        }
    }
}
