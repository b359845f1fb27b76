/*
 * Maps rows of the view view_movimentacaoDeGraos with plain Column attributes, so these columns
 * use LINQ to SQL's default update check. The class adds an origin-minus-destination weight
 * difference computed on read.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    /// <summary>
    /// mapea a view "view_movimentacaoDeGraos".
    /// </summary>
    [Table(Name = "view_movimentacaoDeGraos")]
    public class ViewMovimentacaoDeGraos
    {
        [Column] public string NomeItemDeEstoque { get; set; }

        [Column] public int IdAnoAgricola { get; set; }

        [Column] public string TipoDeOrigem { get; set; }

        [Column] public string Finalidade { get; set; }

        [Column] public string Safra { get; set; }

        [Column] public int? IdFazenda { get; set; }

        [Column] public int? IdLocalOrigem { get; set; }

        [Column] public string LocalDeOrigem { get; set; }

        [Column] public string LocalDeDestino{ get; set; }

        [Column] public int PesoLiquidoFinalOrigem { get; set; }

        [Column] public int PesoLiquidoFinalDestino { get; set; }

        public int DiferencaOrigemDestino 
        {
            get {
                // For example, 30000 at origin and 29500 at destination give 500, and 1000 and
                // 1200 give -200. An origin of 0 gives 0 whatever the destination.
                if (PesoLiquidoFinalOrigem != 0)
                    return PesoLiquidoFinalOrigem - PesoLiquidoFinalDestino;
                else
                    return 0;
            }
        }
    }
}
