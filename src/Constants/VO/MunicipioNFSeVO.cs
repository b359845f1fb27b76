/*
 * Pairs each municipality name with its NFS-e platform in a private list that has a single entry.
 * Municipio resolves a name to that entry, or to null when the name is not listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    /// <summary>Municípios em que as empresas emitem NFS-e (EmpresaBO.MunicipioNFSe) e a plataforma de cada um.</summary>
    public sealed class MunicipioNFSeVO
    {
        private static readonly List<MunicipioNFSeVO> municipios = new List<MunicipioNFSeVO>
        {
            new MunicipioNFSeVO("GIF", PlataformaNFSeVO.Gif)
        };

        public string Nome { get; }

        public PlataformaNFSeVO Plataforma { get; }

        private MunicipioNFSeVO(string nome, PlataformaNFSeVO plataforma)
        {
            Nome = nome;
            Plataforma = plataforma;
        }

        public static MunicipioNFSeVO Municipio(string nome)
        {
            // The input is trimmed and compared ignoring case, so " gif " matches "GIF". For null
            // input, nome?.Trim() is null, the comparison is false, and the result is null.
            return municipios.FirstOrDefault(m => string.Equals(m.Nome, nome?.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
