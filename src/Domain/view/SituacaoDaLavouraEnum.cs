/*
 * Two lavoura situations with fixed stored values: Inativa is 0 and Ativa is 1.
 */
namespace Domain.view
{
    public enum SituacaoDaLavouraEnum
    {
        Inativa = 0,
        Ativa = 1
    }
}
