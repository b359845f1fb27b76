/*
 * Contract to look up, save and delete a DosagemDeMedicamentosParaRacaoBO, each by integer id.
 */
using Domain.Racoes;

namespace Domain.interfaces
{
  public interface IDosagemDeMedicamentosParaRacaoRepository
  {
    DosagemDeMedicamentosParaRacaoBO ConsultaDosagem(int idDosagem);

    void SalvaDosagem(DosagemDeMedicamentosParaRacaoBO dosagem);

    void ExcluiDosagem(int idDosagem);
  }
}
