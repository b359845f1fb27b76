/*
 * Declares Consulta, Salva and Exclui for PesagemVacinacaoBO, with Consulta and Exclui keyed by an
 * int id.
 */
using Domain.Pecuaria;

namespace Domain.interfaces
{
    public interface IPesagemVacinacaoRepository
    {
        PesagemVacinacaoBO Consulta(int idPesagem);
        void Salva(PesagemVacinacaoBO pesagem);
        void Exclui(int idPesagem);
    }
}
