/*
 * Contract for InutilizacaoDeNFesBO records: lookup and delete by int id, plus save.
 */
using Domain.Vendas;

namespace Domain.interfaces
{
    public interface IInutilizacaoDeNFesRepository
    {
        InutilizacaoDeNFesBO ConsultaInutilizacao(int idInutilizacao);
        void SalvaInutilizacao(InutilizacaoDeNFesBO inutilizacao);
        void ExcluiInutilizacao(int idInutilizacao);
    }
}
