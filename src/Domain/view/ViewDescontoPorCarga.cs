/*
 * Maps rows of the view view_descontoPorCarga for reading through LINQ to SQL. Each row has
 * identifiers and descriptive text, then a decimal reading and an integer discount at origin and
 * at destination for each quality measure, and finally weights. Every column has
 * UpdateCheck.Never, so none takes part in the optimistic concurrency check LINQ to SQL runs on
 * update or delete. No column gives a Name, so each maps to the view column with the same name as
 * its property, and renaming a property breaks that mapping.
 */
using System;
using DataTransfer;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    /// <summary>
    /// mapea a view "view_descontoPorCarga".
    /// </summary>
    [Table(Name = "view_descontoPorCarga")]
    public class ViewDescontoPorCarga
    {

        /// <summary>
        /// Non-nullable value-type columns such as IdCarga must never come back NULL from the view,
        /// or materializing the row fails. Nullable ones such as IdEmpresa accept NULL.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public int IdCarga { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? IdEmpresa { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int IdAnoAgricola { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string AnoAgricola { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Safra { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int IdCultura { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Cultura { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Origem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Finalidade { get; set; }

        /// <summary>
        /// NumeroRomaneioOrigem is a nullable integer, while the two nota fiscal numbers are
        /// strings read as text exactly as the view returns them.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? NumeroRomaneioOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string NumeroNotaFiscalOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string NumeroNotaFiscalDestino { get; set; }

        /// <summary>
        /// DataDaSaida is a non-nullable DateTime, so a NULL date in the view makes the load fail.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public DateTime DataDaSaida { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string PlacaDoVeiculo1 { get; set; }


        /// <summary>
        /// ArmazemDeOrigem, Fazenda, Talhao, Variedade, Cliente and Destino are strings taken as
        /// returned, and a NULL in the view arrives as null.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string ArmazemDeOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Fazenda { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Talhao { get; set; }

        /// <summary>
        /// AreaDePlantio is nullable, so rows without a value come back as null rather than zero.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? AreaDePlantio { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Variedade { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Cliente { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Destino { get; set; }

        /// <summary>
        /// From here each measure repeats four columns: a decimal? value at origin, its int?
        /// discount, then the same pair at destination. The measures are Umidade, Impurezas,
        /// Avariados, ArdidosEAvariados, Esverdeados, Partidos, Quebrados, Rendimento and Inteiros.
        /// Lifted C# arithmetic on a null yields null, so sums over these columns need
        /// GetValueOrDefault or a null check.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? UmidadeOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoUmidadeOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? UmidadeDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoUmidadeDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? ImpurezasOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoImpurezasOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? ImpurezasDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoImpurezasDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? AvariadosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoAvariadosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? AvariadosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoAvariadosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? ArdidosEAvariadosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoArdidosEAvariadosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? ArdidosEAvariadosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoArdidosEAvariadosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? EsverdeadosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoEsverdeadosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? EsverdeadosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoEsverdeadosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? PartidosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoPartidosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? PartidosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoPartidosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? QuebradosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoQuebradosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? QuebradosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoQuebradosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? RendimentoOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoRendimentoOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? RendimentoDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoRendimentoDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? InteirosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoInteirosOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? InteirosDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? DescontoInteirosDestino { get; set; }

        /// <summary>
        /// Every weight is a nullable integer supplied by the view. This class computes none of
        /// them, so PesoLiquidoFinal values are not derived here from PesoLiquido and
        /// PesoDescontado.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PesoLiquidoOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PesoLiquidoDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PesoDescontadoNaOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PesoDescontadoNoDestino { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PesoLiquidoFinalOrigem { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PesoLiquidoFinalDestino { get; set; }

        /// <summary>
        /// PMSUmido and PMSSeco are nullable integers read straight from the view.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PMSUmido { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public int? PMSSeco { get; set; }

        /// <summary>
        /// PercRetencao and Retencao are nullable decimals, unlike the integer weights above, so
        /// arithmetic mixing them promotes the integers to decimal.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? PercRetencao { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public decimal? Retencao { get; set; }

    }
}
