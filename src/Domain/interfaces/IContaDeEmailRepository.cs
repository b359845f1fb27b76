/*
 * Contract to look up, save and delete a ContaDeEmailBO, each by integer id.
 */
using Domain.Administracao;

namespace Domain.interfaces
{
  public interface IContaDeEmailRepository
  {
    ContaDeEmailBO ConsultaConta(int idConta);

    void SalvaConta(ContaDeEmailBO conta);

    void ExcluiConta(int idConta);
  }
}
