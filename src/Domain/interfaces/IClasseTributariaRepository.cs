/*
 * Declares read-only access to ClasseTributariaBO: list all codes or fetch one by idClasse.
 */
namespace Domain.interfaces
{
    using Domain.Vendas;
    using System.Collections.Generic;

    public interface IClasseTributariaRepository
    {
        List<ClasseTributariaBO> ListaCodigosDeClasseTributaria();
        ClasseTributariaBO ConsultaCodigoDeClasseTributaria(int idClasse);
    }
}
