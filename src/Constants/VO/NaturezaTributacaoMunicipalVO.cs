/*
 * Six natures with codes 1 to 6. Only codes 1 and 2, taxation inside or outside the municipality,
 * have IsTributada true; exemption, immunity and the two suspensions are false. The private
 * constructor keeps the set fixed, and the list exposes all six in code order.
 */
using System.Collections.Generic;

namespace Constants.VO
{
    /// <summary>Natureza da tributação do ISS no RPS (padrão ABRASF, campo NaturezaOperacao).</summary>
    public sealed class NaturezaTributacaoMunicipalVO
    {
        public static readonly NaturezaTributacaoMunicipalVO TributacaoNoMunicipio = new NaturezaTributacaoMunicipalVO(1, true);
        public static readonly NaturezaTributacaoMunicipalVO TributacaoForaDoMunicipio = new NaturezaTributacaoMunicipalVO(2, true);
        public static readonly NaturezaTributacaoMunicipalVO Isencao = new NaturezaTributacaoMunicipalVO(3, false);
        public static readonly NaturezaTributacaoMunicipalVO Imune = new NaturezaTributacaoMunicipalVO(4, false);
        public static readonly NaturezaTributacaoMunicipalVO ExigibilidadeSuspensaPorDecisaoJudicial = new NaturezaTributacaoMunicipalVO(5, false);
        public static readonly NaturezaTributacaoMunicipalVO ExigibilidadeSuspensaPorProcedimentoAdministrativo = new NaturezaTributacaoMunicipalVO(6, false);

        /// <summary>
        /// Static fields are initialized in textual order, so this list must stay below the six
        /// instances. Placed above them, it would be filled with nulls.
        /// </summary>
        public static readonly IReadOnlyList<NaturezaTributacaoMunicipalVO> ListaNaturezasDeTributacaoMunicipal = new List<NaturezaTributacaoMunicipalVO>
        {
            TributacaoNoMunicipio, TributacaoForaDoMunicipio, Isencao, Imune,
            ExigibilidadeSuspensaPorDecisaoJudicial, ExigibilidadeSuspensaPorProcedimentoAdministrativo
        };

        public int Codigo { get; }
        public bool IsTributada { get; }

        private NaturezaTributacaoMunicipalVO(int codigo, bool isTributada)
        {
            Codigo = codigo;
            IsTributada = isTributada;
        }
    }
}
