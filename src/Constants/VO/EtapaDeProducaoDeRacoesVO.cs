/*
 * Six fixed steps numbered 1 to 6 in declaration order, from planning to mixing and storage. The
 * private constructor allows no other instances, so a step is matched by reference or by Numero.
 */
namespace Constants.VO
{
    /// <summary>Etapas do workflow de produção de rações, na ordem em que são executadas.</summary>
    public sealed class EtapaDeProducaoDeRacoesVO
    {
        public static readonly EtapaDeProducaoDeRacoesVO PlanejamentoDaProducao = new EtapaDeProducaoDeRacoesVO(1);
        public static readonly EtapaDeProducaoDeRacoesVO VerificacaoDeIngredientes = new EtapaDeProducaoDeRacoesVO(2);
        public static readonly EtapaDeProducaoDeRacoesVO DosagemDeMedicamentos = new EtapaDeProducaoDeRacoesVO(3);
        public static readonly EtapaDeProducaoDeRacoesVO PesagemDeMicroIngredientes = new EtapaDeProducaoDeRacoesVO(4);
        public static readonly EtapaDeProducaoDeRacoesVO ConferenciaDaPesagem = new EtapaDeProducaoDeRacoesVO(5);
        public static readonly EtapaDeProducaoDeRacoesVO MisturaEArmazenagem = new EtapaDeProducaoDeRacoesVO(6);

        /// <summary>
        /// Position of the step in the workflow, from 1 to 6. This class offers no lookup from a
        /// number back to its instance.
        /// </summary>
        public int Numero { get; }

        private EtapaDeProducaoDeRacoesVO(int numero)
        {
            Numero = numero;
        }
    }
}
