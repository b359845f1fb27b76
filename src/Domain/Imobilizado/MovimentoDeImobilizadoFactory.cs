/*
 * Builds one unsaved depreciation movement per entry in ContabilizacaoDeDepreciacoesDTO.Itens. All
 * of them share the lancamento date, the user and the reference period, and an empty Itens gives
 * an empty list.
 */
namespace Domain.Imobilizado
{
    using System;
    using System.Collections.Generic;
    using Constants.VO;
    using DataTransfer.DTO;

    public class MovimentoDeImobilizadoFactory
    {
        public List<MovimentoDeImobilizadoBO> CriaMovimentos(ContabilizacaoDeDepreciacoesDTO contabilizacao, int idUsuario)
        {
            List<MovimentoDeImobilizadoBO> movimentos = new List<MovimentoDeImobilizadoBO>();
            foreach (ContabilizacaoDeDepreciacoesDTO.Item item in contabilizacao.Itens)
            {
                MovimentoDeImobilizadoBO movimento = new MovimentoDeImobilizadoBO
                {
                    DataDeReferencia = contabilizacao.IsFrequenciaMensal ? new DateTime(contabilizacao.AnoDeReferencia, contabilizacao.MesDeReferencia, 1) : (DateTime?)null,
                    DataDoMovimento = contabilizacao.DataDoLancamento,
                    IdAnoAgricola = contabilizacao.IsFrequenciaAnual ? contabilizacao.IdAnoAgricola : (int?)null,
                    IdItem = item.IdItem,
                    IdTipo = TipoDeMovimentoDeImobilizadoVO.Depreciacao.Id,
                    IdUsuario = idUsuario,
                    Valor = item.ValorDaDepreciacao
                };
                movimentos.Add(movimento);
            }
            return movimentos;
        }
    }
}
