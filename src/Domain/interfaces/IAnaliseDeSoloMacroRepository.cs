/*
 * Declares the contract for AnaliseDeSoloMacroBO: fetch and delete by integer id, and save a whole
 * object.
 */
namespace Domain.interfaces
{
    using Domain.ControleAgricola;

    public interface IAnaliseDeSoloMacroRepository
    {
        AnaliseDeSoloMacroBO ConsultaAnalise(int idAnalise);
        void SalvaAnalise(AnaliseDeSoloMacroBO analise);
        void ExcluiAnalise(int idAnalise);
    }
}
