/*
 * Replaces the repeated text columns of billing queue items with small numeric keys plus one
 * lookup list per column, and restores them. Each call pairs a string property with its integer
 * Key property by name and passes the pair to the reflection-based Normalizer. Normalize fills
 * twelve lookup lists on the DTO, and Denormalize reads them back into the items. Denormalize also
 * copies each client's billing requirements onto that client's items.
 */
using System.Linq;
using DataTransfer.DTO;

namespace Domain.normalizer
{
    public static class FilaDeFaturamentoNormalizer
    {
        public static void Normalize(this FilaDeFaturamentoDTO fila)
        {
            // Keys start again from 1 for each column, so the same number means different things
            // in different lists.
            var normalizer = new Normalizer<FilaDeFaturamentoDTO.Item>(fila.Itens);

            // Names must match properties of FilaDeFaturamentoDTO.Item exactly; a wrong name makes
            // GetProperty return null and the call fail.
            fila.Empresas = normalizer.Normalize("NomeDaEmpresa", "NomeDaEmpresaKey");
            fila.Clientes = normalizer.Normalize("NomeDoCliente", "NomeDoClienteKey");
            fila.Sacados = normalizer.Normalize("NomeDoSacado", "NomeDoSacadoKey");
            fila.Origens = normalizer.Normalize("Origem", "OrigemKey");
            fila.Situacoes = normalizer.Normalize("Situacao", "SituacaoKey");
            fila.NotasDeEmpenho = normalizer.Normalize("NumeroDaNotaDeEmpenho", "NumeroDaNotaDeEmpenhoKey");
            fila.Dotacoes = normalizer.Normalize("NumeroDaDotacao", "NumeroDaDotacaoKey");
            fila.Departamentos = normalizer.Normalize("NomeDoDepartamento", "NomeDoDepartamentoKey");
            fila.Unidades = normalizer.Normalize("NomeDaUnidade", "NomeDaUnidadeKey");
            fila.CentrosDeCustos = normalizer.Normalize("NomeDoCentroDeCustos", "NomeDoCentroDeCustosKey");
            fila.NomesDeFornecedores = normalizer.Normalize("NomeDoFornecedor", "NomeDoFornecedorKey");
            fila.CnpjsDeFornecedores = normalizer.Normalize("CnpjDoFornecedor", "CnpjDoFornecedorKey");
        }

        public static void Denormalize(this FilaDeFaturamentoDTO fila)
        {
            var normalizer = new Normalizer<FilaDeFaturamentoDTO.Item>(fila.Itens);

            // Each list must be the one produced for the same column, since its keys only have
            // meaning within that list.
            normalizer.Denormalize(fila.Empresas, "NomeDaEmpresa", "NomeDaEmpresaKey");
            normalizer.Denormalize(fila.Clientes, "NomeDoCliente", "NomeDoClienteKey");
            normalizer.Denormalize(fila.Sacados, "NomeDoSacado", "NomeDoSacadoKey");
            normalizer.Denormalize(fila.Origens, "Origem", "OrigemKey");
            normalizer.Denormalize(fila.Situacoes, "Situacao", "SituacaoKey");
            normalizer.Denormalize(fila.NotasDeEmpenho, "NumeroDaNotaDeEmpenho", "NumeroDaNotaDeEmpenhoKey");
            normalizer.Denormalize(fila.Dotacoes, "NumeroDaDotacao", "NumeroDaDotacaoKey");
            normalizer.Denormalize(fila.Departamentos, "NomeDoDepartamento", "NomeDoDepartamentoKey");
            normalizer.Denormalize(fila.Unidades, "NomeDaUnidade", "NomeDaUnidadeKey");
            normalizer.Denormalize(fila.CentrosDeCustos, "NomeDoCentroDeCustos", "NomeDoCentroDeCustosKey");
            normalizer.Denormalize(fila.NomesDeFornecedores, "NomeDoFornecedor", "NomeDoFornecedorKey");
            normalizer.Denormalize(fila.CnpjsDeFornecedores, "CnpjDoFornecedor", "CnpjDoFornecedorKey");

            // Without requirements the flags on the items keep whatever they already held.
            if (fila.RequisitosParaFaturamento == null)
            {
                return;
            }

            // ToDictionary throws if two requirement entries share a client id.
            var requisitosDeClientes = fila.RequisitosParaFaturamento.ToDictionary(r => r.IdCliente);

            foreach (FilaDeFaturamentoDTO.Item item in fila.Itens)
            {
                // Items whose client has no requirement entry keep their current flags.
                if(requisitosDeClientes.ContainsKey(item.IdCliente))
                {
                    RequisitosParaFaturamentoDTO requisitos = requisitosDeClientes[item.IdCliente];
                    item.ExigeNotaFiscalEmPdf = requisitos.NotaFiscalEmPdf;
                    item.ExigeNotaFiscalEmXml = requisitos.NotaFiscalEmXml;
                    item.ExigeRequisicaoDeServicoExterno = requisitos.RequisicaoDeServicoExterno;
                    item.ExigeAutorizacaoDeServico = requisitos.AutorizacaoDeServico;
                }
            }
        }
    }
}
