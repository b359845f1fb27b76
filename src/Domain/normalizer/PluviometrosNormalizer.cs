/*
 * Swaps each rain gauge's farm name for a numeric key and a shared Fazendas list through the
 * reflection-based Normalizer, and restores the names from that list.
 */
using DataTransfer.DTO;

namespace Domain.normalizer
{
    public static class PluviometrosNormalizer
    {
        public static void Normalize(this PluviometrosDTO pluviometros)
        {
            var normalizer = new Normalizer<PluviometrosDTO.Pluviometro>(pluviometros.Pluviometros);
            pluviometros.Fazendas = normalizer.Normalize("NomeDaFazenda", "NomeDaFazendaKey");
        }

        public static void Denormalize(this PluviometrosDTO pluviometros)
        {
            var normalizer = new Normalizer<PluviometrosDTO.Pluviometro>(pluviometros.Pluviometros);
            normalizer.Denormalize(pluviometros.Fazendas, "NomeDaFazenda", "NomeDaFazendaKey");
        }
    }
}
