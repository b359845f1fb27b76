/*
 * Requires implementations to expose a settable DataEHora timestamp.
 */
using System;

namespace Domain.interfaces
{
    public interface IMovimentoDeEstoque
    {
        DateTime DataEHora { get; set; }
    }
}
