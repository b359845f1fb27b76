/*
 * Contract for NotaFiscalDeServicosBO lookup, listing and save, plus the last note number for a
 * company and series.
 */
using Domain.Servicos;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface INotaFiscalDeServicosRepository
    {
        NotaFiscalDeServicosBO ConsultaNota(int idNota);
        List<NotaFiscalDeServicosBO> ListaNotas(IEnumerable<int> idsNotas);
        void Salva(NotaFiscalDeServicosBO nota);
        int ConsultaUltimoNumeroDeNota(int idEmpresa, string serie);
    }
}
