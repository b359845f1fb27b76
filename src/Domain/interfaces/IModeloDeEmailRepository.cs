/*
 * Contract for ModeloDeEmailBO, looked up by id or by tipo and company id, and saved.
 */
using Domain.Administracao;

namespace Domain.interfaces
{
    public interface IModeloDeEmailRepository
    {
        ModeloDeEmailBO Consulta(int idModelo);
        ModeloDeEmailBO Consulta(string tipo, int idEmpresa);
        void Salva(ModeloDeEmailBO modelo);
    }
}
