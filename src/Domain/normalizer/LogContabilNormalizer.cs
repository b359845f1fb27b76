/*
 * Uses the reflection-based Normalizer to swap six repeated text fields of accounting log items
 * for integer keys and shared lookup lists, and to restore the text from those lists.
 */
namespace Domain.normalizer
{
    using Constants.VO;
    using DataTransfer.DTO;

    public static class LogContabilNormalizer
    {
        public static void Normalize(this LogContabilDTO log)
        {
            var normalizer = new Normalizer<LogContabilDTO.Item>(log.Itens);
            // Several keys are id properties such as IdContaContabil and IdEmpresa. For every item
            // with non-null text, Normalize overwrites them with the sequential number from its
            // list (1, 2, ...), not the entity's id.
            log.Classificacoes = normalizer.Normalize("Classificacao", "IdContaContabil");
            log.NomesDeContas = normalizer.Normalize("NomeDaConta", "NomeDaContaKey");
            log.Empresas = normalizer.Normalize("NomeDaEmpresa", "IdEmpresa");
            log.CentrosDeCustos = normalizer.Normalize("NomeDoCentroDeCusto", "IdCentroDeCusto");
            log.UnidadesDeNegocios = normalizer.Normalize("NomeDaUnidadeDeNegocio", "IdUnidadeDeNegocio");
            log.Origens = normalizer.Normalize("Origem", "OrigemKey");
        }

        public static void Denormalize(this LogContabilDTO log)
        {
            var normalizer = new Normalizer<LogContabilDTO.Item>(log.Itens);
            // These pairs must match those used in Normalize, since each list's numbers only have
            // meaning with their own key property.
            normalizer.Denormalize(log.Classificacoes, "Classificacao", "IdContaContabil");
            normalizer.Denormalize(log.NomesDeContas, "NomeDaConta", "NomeDaContaKey");
            normalizer.Denormalize(log.Empresas, "NomeDaEmpresa", "IdEmpresa");
            normalizer.Denormalize(log.CentrosDeCustos, "NomeDoCentroDeCusto", "IdCentroDeCusto");
            normalizer.Denormalize(log.UnidadesDeNegocios, "NomeDaUnidadeDeNegocio", "IdUnidadeDeNegocio");
            normalizer.Denormalize(log.Origens, "Origem", "OrigemKey");
        }
    }
}
