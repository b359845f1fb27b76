/*
 * Declares the contract for BoletoBancarioBO: list by ids or from an
 * ArquivoDeRetornoDeCobrancaDTO, and save a batch.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;
    using DataTransfer.DTO;
    using System.Collections.Generic;

    public interface IBoletoBancarioRepository
    {
        List<BoletoBancarioBO> ListaBoletos(IEnumerable<int> idsBoletos);
        List<BoletoBancarioBO> ListaBoletos(ArquivoDeRetornoDeCobrancaDTO arquivo);
        void SalvaBoletos(IEnumerable<BoletoBancarioBO> boletos);
    }
}
