/*
 * Declares read-only access to CfopBO: lookup by id and two lists filtered for use in NFSe or in
 * CTe.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;
    using System.Collections.Generic;

    public interface ICfopRepository
    {
        CfopBO Consulta(int id);
        List<CfopBO> ListaCfopsUtilizaveisEmNFSe();
        List<CfopBO> ListaCfopsUtilizaveisEmCTe();
    }
}
