/*
 * Declares a lookup of RegraDeContabilizacaoDeComprasJMKDTO by client id and a save of
 * ParametrosDeIntegracaoFrotasDTO.
 */
using DataTransfer.DTO;

namespace Domain.interfaces
{
    public interface IParametrosDeIntegracaoFrotasRepository
    {
        RegraDeContabilizacaoDeComprasJMKDTO ConsultaRegraDeContabilizacaoDeCompras(int idCliente);

        void SalvaParametros(ParametrosDeIntegracaoFrotasDTO parametros);
    }
}
