/*
 * Consults, lists without a filter, saves and deletes maintenance types, addressing existing ones
 * by integer id.
 */
using System.Collections.Generic;
using Domain.Frota;

namespace Domain.interfaces
{
    public interface ITipoDeManutencaoRepository
    {
        TipoDeManutencaoBO Consulta(int idTipo);

        List<TipoDeManutencaoBO> Lista();

        void Salva(TipoDeManutencaoBO tipo);

        void Exclui(int idTipo);
    }
}
