/*
 * Names six fields of invoice-numbering control as string constants: the company, series, note
 * type and the last note, RPS and RPS batch numbers.
 */
namespace Domain.Servicos
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class ControleNotasFiscaisConstants
    {
        public const string IdEmpresa = "IdEmpresa";
        public const string NumeroDaUltimaNota = "NumeroDaUltimaNota";
        public const string NumeroDoUltimoLoteDeRPS = "NumeroDoUltimoLoteDeRPS";
        public const string NumeroDoUltimoRPS = "NumeroDoUltimoRPS";
        public const string Serie = "Serie";
        public const string TipoDeNota = "TipoDeNota";
    }
}
