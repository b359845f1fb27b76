/*
 * Contract for InscricaoEstadualBO persistence. Consulta is overloaded to find a record either by
 * int id or by its string number.
 */
using Domain.Vendas;

namespace Domain.interfaces
{
    public interface IInscricaoEstadualRepository
    {
        void CriaPool();
        InscricaoEstadualBO Consulta(int idInscricao);
        InscricaoEstadualBO Consulta(string numero);
        void Salva(InscricaoEstadualBO inscricao);
        void Exclui(int id);
    }
}
