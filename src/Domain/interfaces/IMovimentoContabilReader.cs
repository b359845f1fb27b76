/*
 * Single read that returns a MovimentoContabilDTO for a given conta, empresa and idAnoAgricola up
 * to a reference date.
 */
using DataTransfer.DTO;

namespace Domain.interfaces
{
    public interface IMovimentoContabilReader
    {
        MovimentoContabilDTO ConsultaMovimentoAte(int idConta, int idEmpresa, int idAnoAgricola, System.DateTime dataReferencia);
    }
}
