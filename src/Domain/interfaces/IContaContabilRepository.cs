/*
 * Declares the contract for ContaContabilBO. Some reads have SemUsarCache twins, with
 * AtualizaCache alongside them. Accounts can be found by id, by codigo reduzido or through a named
 * parameter, either as one account, as a list, or as a dictionary keyed by parameter name.
 * ConsultaMaiorGrau and ConsultaMaiorCodigoReduzido return their top values as plain integers.
 */
namespace Domain.interfaces
{
    using Domain.ContabilidadeGerencial;
    using System.Collections.Generic;

    public interface IContaContabilRepository
    {
        List<ContaContabilBO> ListaContas();
        List<ContaContabilBO> ListaContas(IEnumerable<int> ids);
        List<ContaContabilBO> ListaContasSemUsarCache();
        ContaContabilBO ConsultaConta(int idConta);
        ContaContabilBO ConsultaContaSemUsarCache(int idConta);
        ContaContabilBO ConsultaContaPeloCodigoReduzido(int codigoReduzido);
        ContaContabilBO ConsultaContaParametrizada(string nomeDoParametro);
        List<ContaContabilBO> ConsultaContasParametrizadas(string nomeDoParametro);
        Dictionary<string, ContaContabilBO> ListaContasParametrizadas();
        int ConsultaMaiorGrau();
        int ConsultaMaiorCodigoReduzido();
        void Salva(ContaContabilBO conta);
        void Salva(IEnumerable<ContaContabilBO> contas);
        void Exclui(int idConta);
        void AtualizaCache();
    }
}
