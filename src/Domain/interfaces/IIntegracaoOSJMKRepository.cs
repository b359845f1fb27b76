/*
 * Contract with one operation, which updates a situacao string for an OS number through a named
 * linked server.
 */
namespace Domain.interfaces
{
    public interface IIntegracaoOSJMKRepository
    {
        void AtualizaSituacao(string nomeDoLinkedServer, int numeroDaOS, string situacao);
    }
}
