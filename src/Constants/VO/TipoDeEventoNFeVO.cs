/*
 * One fixed event, export registration, with tpEvento 790700 and its description text, both
 * created only inside the class.
 */
namespace Constants.VO
{
    /// <summary>Tipos de evento da NF-e (tpEvento e descEvento).</summary>
    public sealed class TipoDeEventoNFeVO
    {
        public static readonly TipoDeEventoNFeVO AverbacaoDeExportacao = new TipoDeEventoNFeVO(790700, "Averbação para Exportação");

        public int Codigo { get; }
        public string Nome { get; }

        private TipoDeEventoNFeVO(int codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }
    }
}
