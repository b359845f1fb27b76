/*
 * Contract for NotaDeDebitoBO records. Notas are listed by an id set, looked up by id or by a
 * linked movimentacao id, saved singly or in bulk, and deleted by id.
 */
using System.Collections.Generic;
using Domain.Compras;
using Domain.Servicos;

namespace Domain.interfaces
{
    public interface INotaDeDebitoRepository
    {
        List<NotaDeDebitoBO> ListaNotas(IEnumerable<int> idsNotas);

        NotaDeDebitoBO ConsultaNota(int idNota);

        NotaDeDebitoBO ConsultaNotaVinculadaAMovimentacaoFinanceira(int idMovimentacao);

        void SalvaNota(NotaDeDebitoBO nota);
        void SalvaNotas(IEnumerable<NotaDeDebitoBO> notas);

        void ExcluiNota(int idNota);
    }
}
