/*
 * Declares the contract for AutorizacaoDeLancamentoForaDoPrazoBO: list those vigentes for one
 * idUsuario, list by string uids instead of integer ids, and save one.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;
    using System.Collections.Generic;

    public interface IAutorizacaoDeLancamentoForaDoPrazoRepository
    {
        List<AutorizacaoDeLancamentoForaDoPrazoBO> ListaAutorizacoesVigentes(int idUsuario);
        List<AutorizacaoDeLancamentoForaDoPrazoBO> ListaAutorizacoesIdentificadas(IEnumerable<string> uidsAutorizacoes);
        void Salva(AutorizacaoDeLancamentoForaDoPrazoBO autorizacao);
    }
}
