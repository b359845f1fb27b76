/*
 * Holds five string constants used as property names for change notification, each value equal to
 * its identifier.
 */
namespace Domain.Financeiro
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class CamposFaixaDePrazoDePagamento
    {
        public const string DiasDePrazo = "DiasDePrazo";
        public const string IdFaixa = "IdFaixa";
        public const string NumeroDaParcela = "NumeroDaParcela";
        public const string Percentagem = "Percentagem";
        public const string ValorLimite = "ValorLimite";
    }
}
