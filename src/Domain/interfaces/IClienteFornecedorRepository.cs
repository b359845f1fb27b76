/*
 * Declares the contract for ClienteFornecedorBO. Entries can be listed all at once, by ids, by
 * CPF, by CNPJ root, or as clients or suppliers that have a CNPJ. They can be fetched by id, by
 * CNPJ, or by CNPJ, CPF and inscrição estadual together, and saved one or many at a time.
 */
namespace Domain.interfaces
{
    using Domain.Financeiro;
    using System.Collections.Generic;

    public interface IClienteFornecedorRepository
    {
        List<ClienteFornecedorBO> ListaClientesFornecedores();
        List<ClienteFornecedorBO> ListaClientesFornecedores(IEnumerable<int> ids);
        List<ClienteFornecedorBO> ListaClientesFornecedoresPeloCpf(string cpf);
        List<ClienteFornecedorBO> ListaClientesFornecedoresPelaRaizDoCnpj(string cnpj);
        List<ClienteFornecedorBO> ListaClientesComCnpj();
        List<ClienteFornecedorBO> ListaFornecedoresComCnpj();
        ClienteFornecedorBO Consulta(int id);
        ClienteFornecedorBO ConsultaPeloCnpj(string cnpj);
        ClienteFornecedorBO ConsultaPeloCnpjCpfInscricaoEstadual(string cnpj, string cpf, string inscricaoEstadual);
        void Salva(ClienteFornecedorBO clifor);
        void Salva(IEnumerable<ClienteFornecedorBO> clifors);
        /// <summary>
        /// ExcluiClienteFornecedor deletes a single id, while Exclui deletes a whole set of ids.
        /// </summary>
        void ExcluiClienteFornecedor(int id);
        void Exclui(IEnumerable<int> idsClientesFornecedores);
    }
}
