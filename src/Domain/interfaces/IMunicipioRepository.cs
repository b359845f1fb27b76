/*
 * Contract for MunicipioBO records, looked up by int id, by IBGE code string, or through a
 * separate SemUsarCache lookup, plus save and delete.
 */
using Domain.Financeiro;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IMunicipioRepository
    {
        List<MunicipioBO> ListaMunicipios();
        MunicipioBO ConsultaMunicipio(int idMunicipio);
        MunicipioBO ConsultaMunicipioPeloCodigoIbge(string codigoIbge);
        MunicipioBO ConsultaMunicipioSemUsarCache(int idMunicipio);
        void SalvaMunicipio(MunicipioBO municipio);
        void ExcluiMunicipio(int idMunicipio);
    }
}
