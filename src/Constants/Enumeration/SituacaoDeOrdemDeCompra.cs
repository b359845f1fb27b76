/*
 * The numeric values run from 0 to 4. DescriptionEnum.GetDescription returns each value's
 * Description text, and falls back to the member name when a value has none.
 */
using System.ComponentModel;

namespace Constants.Enumeration
{
    /// <summary>Situações de uma ordem de compra (OrdemDeCompra.Situacao).</summary>
    public enum SituacaoDeOrdemDeCompra
    {
        [Description("Aguardando aprovação")]
        AguardandoAprovacao = 0,

        [Description("Aprovada")]
        Aprovada = 1,

        [Description("Parcialmente entregue")]
        ParcialmenteEntregue = 2,

        [Description("Entregue")]
        Entregue = 3,

        [Description("Cancelada")]
        Cancelada = 4
    }
}
