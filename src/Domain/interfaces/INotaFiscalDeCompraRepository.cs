/*
 * Contract for NotaFiscalDeCompraBO records. Notas are listed by ids, by inscricao estadual and
 * entry dates, by related contas a pagar or ordens, or as cupons tied to one nota.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using Constants;
using Domain.Compras;

namespace Domain.interfaces
{
    public interface INotaFiscalDeCompraRepository
    {
        List<NotaFiscalDeCompraBO> ListaNotas(IEnumerable<int> idsNotas);
        List<NotaFiscalDeCompraBO> ListaNotas(int idInscricaoEstadual, DateTime dataDeEntradaInicial, DateTime dataDeEntradaFinal);
        List<NotaFiscalDeCompraBO> ListaNotasDeCompraDeImobilizado(int idInscricaoEstadual, DateTime dataInicial, DateTime dataFinal);
        List<NotaFiscalDeCompraBO> ListaNotasRelacionadasAContasAPagar(IEnumerable<int> idsContasAPagar);
        List<NotaFiscalDeCompraBO> ListaNotasRelacionadasAOrdensDeServicosFrotas(IEnumerable<int> idsOrdens);
        List<NotaFiscalDeCompraBO> ListaCuponsFiscaisAcobertados(int idNota);
        /// <summary>
        /// The only lookup that also receives an IRepositorio instance from the caller.
        /// </summary>
        NotaFiscalDeCompraBO ConsultaNota(int idNota, IRepositorio repositorio);
        /// <summary>
        /// Alternative lookup that uses access key, supplier id, number and series together.
        /// </summary>
        NotaFiscalDeCompraBO ConsultaNota(string chaveDeAcesso, int idFornecedor, int numeroDaNota, string serieDaNota);

        /// <summary>
        /// Returns void and takes the nota itself, so any result is written onto that object.
        /// </summary>
        void CarregaUnidadesDeMedidaDaOrdemDeCompra(NotaFiscalDeCompraBO nota);

        void SalvaNota(NotaFiscalDeCompraBO nota);
        
        void ExcluiNota(int idNota);
    }
}
