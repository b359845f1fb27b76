/*
 * Copies a LancamentoContabilBO's header fields and each of its Partida objects, field by field,
 * into a LancamentoContabilDTO supplied by the caller.
 */
using System.ComponentModel;

using DataTransfer.DTO;

namespace Domain.ContabilidadeGerencial
{
    public class LancamentoContabilAdapter
    {
        public void Adapta(LancamentoContabilBO bo1, LancamentoContabilDTO dto)
        {
            // The DTO is filled in place and its header fields are overwritten. Reference values
            // such as the TimeStamp array are assigned, not cloned, so the DTO shares them with
            // the BO.
            dto.DataReferencia = bo1.DataReferencia;
            dto.Historico = bo1.Historico;
            dto.Id = bo1.Id;
            dto.IdAnoAgricola = bo1.IdAnoAgricola;
            dto.IdEmpresa = bo1.IdEmpresa;
            dto.IdOrigem = bo1.IdOrigem;
            dto.IsPrevisao = bo1.IsPrevisao;
            dto.IsTransferenciaDeSaldo = bo1.IsTransferenciaDeSaldo;
            dto.NumeroDocumento = bo1.NumeroDocumento;
            dto.Origem = bo1.Origem;
            dto.QuantidadeTotal = bo1.QuantidadeTotal;
            dto.TimeStamp = bo1.TimeStamp;
            dto.Valor = bo1.Valor;
            // A fresh list replaces any partidas the DTO already had, so calling Adapta twice on
            // one DTO does not duplicate lines; order follows bo1.Partidas.
            dto.Partidas = new BindingList<LancamentoContabilDTO.Partida>();
            foreach (LancamentoContabilBO.Partida partidaBO in bo1.Partidas)
            {
                // Each partida becomes a new DTO Partida carrying the same fifteen values. The
                // names match one to one, including the plural IdCentroDeCustos and
                // IdUnidadeDeNegocios.
                LancamentoContabilDTO.Partida partidaDTO = new LancamentoContabilDTO.Partida
                {
                    Historico = partidaBO.Historico,
                    Id = partidaBO.Id,
                    IdCentroDeCustos = partidaBO.IdCentroDeCustos,
                    IdClienteFornecedor = partidaBO.IdClienteFornecedor,
                    IdContaContabil = partidaBO.IdContaContabil,
                    IdImovelRural = partidaBO.IdImovelRural,
                    IdLancamento = partidaBO.IdLancamento,
                    IdUnidadeDeNegocios = partidaBO.IdUnidadeDeNegocios,
                    IdVinculo = partidaBO.IdVinculo,
                    IsPrevisao = partidaBO.IsPrevisao,
                    Quantidade = partidaBO.Quantidade,
                    TimeStamp = partidaBO.TimeStamp,
                    TipoDeVinculo = partidaBO.TipoDeVinculo,
                    ValorCredito = partidaBO.ValorCredito,
                    ValorDebito = partidaBO.ValorDebito
                };
                dto.Partidas.Add(partidaDTO);
            }
        }
    }
}
