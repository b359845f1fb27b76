namespace Constants.VO
{
    /// <summary>Banco com suporte à geração de arquivos de pagamentos (CNAB 240) e as versões de layout que ele usa.</summary>
    public sealed class BancoVO
    {
        public string Codigo { get; }
        public int VersaoDoLayoutDoArquivoDePagamentos { get; }
        public int VersaoDoLayoutDoLoteDePagamentos { get; }

        public BancoVO(string codigo, int versaoDoLayoutDoArquivoDePagamentos, int versaoDoLayoutDoLoteDePagamentos)
        {
            Codigo = codigo;
            VersaoDoLayoutDoArquivoDePagamentos = versaoDoLayoutDoArquivoDePagamentos;
            VersaoDoLayoutDoLoteDePagamentos = versaoDoLayoutDoLoteDePagamentos;
        }
    }
}
