/*
 * Builds tax-withholding parameter entries from either a domain account or its DTO. Both overloads
 * copy the id, the short code, a "code - name" description and the cost-centre and business-unit
 * requirement flags.
 */
using DataTransfer.DTO;

namespace Domain.ContabilidadeGerencial
{
    public class ParametrosDasRetencoesDeImpostosFactory
    {
        public ParametrosDasRetencoesDeImpostosDTO.Parametro
        CriaParametro(string nomeDoTributo, ContaContabilBO conta)
        {
            var parametro = new ParametrosDasRetencoesDeImpostosDTO.Parametro
            {
                NomeDoTributo = nomeDoTributo
            };

            // A null account yields a parameter carrying only the tax name, with every account
            // field at its default.
            if (conta == null)
                return parametro;

            parametro.IdConta = conta.Id;
            parametro.CodigoReduzidoDaConta = conta.CodigoReduzido;
            // For example, short code 3101 and name Fretes give "3101 - Fretes".
            parametro.DescricaoDaConta = string.Format("{0} - {1}", conta.CodigoReduzido, conta.Nome);
            parametro.ExigeUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios;
            parametro.ExigeCentroDeCustos = conta.ExigeCentroDeCustos;

            return parametro;
        }

        public ParametrosDasRetencoesDeImpostosDTO.Parametro
        CriaParametro(string nomeDoTributo, ContaContabilDTO conta)
        {
            var parametro = new ParametrosDasRetencoesDeImpostosDTO.Parametro
            {
                NomeDoTributo = nomeDoTributo
            };

            if (conta is null)
                return parametro;

            parametro.IdConta = conta.Id;
            parametro.CodigoReduzidoDaConta = conta.CodigoReduzido;
            parametro.DescricaoDaConta = string.Format("{0} - {1}", conta.CodigoReduzido, conta.Nome);
            // The DTO's stored flags are used as given, not recomputed from its groups.
            parametro.ExigeUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios;
            parametro.ExigeCentroDeCustos = conta.ExigeCentroDeCustos;

            return parametro;
        }
    }
}
