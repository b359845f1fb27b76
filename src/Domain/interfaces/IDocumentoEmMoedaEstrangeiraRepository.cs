/*
 * Storage for DocumentoEmMoedaEstrangeiraBO. Consulta, both Exclui overloads and most Lista
 * overloads key by a tipoDeDocumento string plus document ids, while one Lista takes bare ids.
 * CarregaPool receives a list of documents built by the caller.
 */
using System;
using System.Collections.Generic;
using Domain.Financeiro;

namespace Domain.interfaces
{
  public interface IDocumentoEmMoedaEstrangeiraRepository
  {
    void CarregaPool(List<DocumentoEmMoedaEstrangeiraBO> pool);

    DocumentoEmMoedaEstrangeiraBO Consulta(String tipoDeDocumento, int idDocumento);

    List<DocumentoEmMoedaEstrangeiraBO> Lista(IEnumerable<int> ids);

    List<DocumentoEmMoedaEstrangeiraBO> Lista(String tipoDeDocumento, IEnumerable<int> idsDocumentos);

    List<DocumentoEmMoedaEstrangeiraBO> Lista(String tipoDeDocumento, int idMoeda);
    
    /// <summary>
    /// Narrows the per-currency listing further by an exchange situation id.
    /// </summary>
    List<DocumentoEmMoedaEstrangeiraBO> Lista(String tipoDeDocumento, int idMoeda, int idSituacaoDoCambio);

    void Salva(DocumentoEmMoedaEstrangeiraBO documento);

    void Salva(IEnumerable<DocumentoEmMoedaEstrangeiraBO> documentos);

    void Exclui(String tipoDeDocumento, int idDocumento);

    void Exclui(String tipoDeDocumento, IEnumerable<int> idsDocumentos);
  }
}
