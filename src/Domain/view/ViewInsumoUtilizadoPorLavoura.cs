/*
 * Maps rows of the view view_insumosUtilizadosPorLavoura: planned and used quantities and values
 * of stock items, together with the ids and names of the crop, variety, fazenda, talhao and stock
 * group each row belongs to. Six average properties sit beside the mapped columns, and
 * SituacaoDaLavouraAsString turns the numeric status into a label.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    /// <summary>
    /// mapea a view "view_insumosUtilizadosPorLavoura".
    /// </summary>
    [Table(Name = "view_insumosUtilizadosPorLavoura")]
    public class ViewInsumoUtilizadoPorLavoura
    {
        [Column(UpdateCheck = UpdateCheck.Never)] public int IdAnoAgricola { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string AnoAgricola { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string Safra { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public int IdLavoura { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Area { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public int IdCultura { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string NomeDaCultura { get; set; }

        /// <summary>
        /// IdVariedade is the only nullable id, so rows without a variety come back with it null.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int? IdVariedade { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string NomeDaVariedade { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public int IdFazenda { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string NomeDaFazenda { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public int IdTalhao { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string CodigoDoTalhao { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string NomeDoTalhao { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public int IdGrupoDeEstoque { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string NomeDoGrupoDeEstoque { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public int IdItemDeEstoque { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string NomeDoItemDeEstoque { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public string UnidadeDeMedida { get; set; }

        /// <summary>
        /// Planned and used quantities and values are non-nullable decimals, so a NULL from the
        /// view fails materialization instead of reading as zero.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal QuantidadePlanejada { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public decimal ValorPlanejado { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public decimal QuantidadeUtilizada { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public decimal ValorUtilizado { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)] public int SituacaoDaLavoura { get; set; }

        /// <summary>
        /// This property and the five after it are not read from the view. They start at 0 and hold
        /// whatever calling code assigns.
        /// </summary>
        public decimal CustoUnitarioMedioPlanejado { get; set; }

        public decimal DoseMediaPlanejada { get; set; }

        public decimal CustoMedioPorUnidadeDeAreaPlanejado { get; set; }

        public decimal CustoUnitarioMedio { get; set; }

        public decimal DoseMedia { get; set; }

        public decimal CustoMedioPorUnidadeDeArea { get; set; }

        public string SituacaoDaLavouraAsString
        {
            get
            {
                // Compares against the int value of SituacaoDaLavouraEnum.Ativa. Every other
                // stored number, including codes with no enum member, yields "INATIVA".
                if (SituacaoDaLavoura == (int)SituacaoDaLavouraEnum.Ativa)
                    return "ATIVA";

                return "INATIVA";
            }
        }
    }
}
