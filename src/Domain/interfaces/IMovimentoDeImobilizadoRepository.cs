/*
 * Contract for MovimentoDeImobilizadoBO. Records are found by type and item plus either an
 * idAnoAgricola or a reference date, and saves and deletes are bulk only.
 */
using System;
using Domain.Imobilizado;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IMovimentoDeImobilizadoRepository
    {
        MovimentoDeImobilizadoBO ConsultaMovimento(int idTipo, int idItemDeImobilizado, int idAnoAgricola);
        MovimentoDeImobilizadoBO ConsultaMovimento(int idTipo, int idItemDeImobilizado, DateTime dataDeReferencia);

        void SalvaMovimentos(IEnumerable<MovimentoDeImobilizadoBO> movimentos);
        void ExcluiMovimentos(IEnumerable<int> idsMovimentos);
    }
}
