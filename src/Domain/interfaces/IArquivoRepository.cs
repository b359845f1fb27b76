/*
 * Declares the contract for ArquivoBO: list by ids, returned as IEnumerable rather than List, save
 * one or many, and delete by id.
 */
namespace Domain.interfaces
{
    using Domain.Administracao;
    using System.Collections.Generic;

    public interface IArquivoRepository
    {
        IEnumerable<ArquivoBO> Lista(IEnumerable<int> ids);
        void Salva(ArquivoBO arquivo);
        void Salva(IEnumerable<ArquivoBO> arquivos);
        void Exclui(int idArquivo);
    }
}
