/*
 * Maps rows of the view view_ingredienteDePedido for reading through LINQ to SQL. No column takes
 * part in update checks, and IsSummary is the only property not bound to the view.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    /// <summary>
    /// mapea a view "view_ingredienteDePedido".
    /// </summary>
    [Table(Name = "view_ingredienteDePedido")]
    public class ViewIngredienteDePedido
    {
        [Column(UpdateCheck = UpdateCheck.Never)]
        public int NumeroDoPedido { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public DateTime DataDeEmissaoDoPedido { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string NomeDaGranja { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string NomeDoProduto { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string UnidadeDoProduto { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int VersaoDaFormula { get; set; }

        /// <summary>
        /// QuantidadePedida and QuantidadeIngredientePorBatelada are non-nullable and must never
        /// come back NULL. QuantidadeProduzida, QuantidadeAProduzir and QuantidadeTotalIngrediente
        /// may be null.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal QuantidadePedida { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? QuantidadeProduzida { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? QuantidadeAProduzir { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string NomeDoIngrediente { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string UnidadeDoIngrediente { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal QuantidadeIngredientePorBatelada { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? QuantidadeTotalIngrediente { get; set; }

        /// <summary>
        /// It has no Column attribute, so LINQ to SQL leaves IsSummary false on every loaded row,
        /// and only code that builds or flags rows sets it.
        /// </summary>
        public bool IsSummary { get; set; }
    }
}
