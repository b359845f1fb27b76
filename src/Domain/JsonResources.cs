/*
 * Forty-two compile-time string constants, each equal to its own identifier, giving one shared
 * spelling per name that callers compile in directly.
 */
namespace Domain
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class JsonResources
    {
        public const string AnoInicial = "AnoInicial";
        public const string AnteciparDiasNaoUteis = "AnteciparDiasNaoUteis";
        public const string Ativo = "Ativo";
        /// <summary>
        /// AvisarCliente, AvisarClienteAposVencimento, AvisarUsuario and
        /// AvisarUsuarioAposVencimento are four separate names; a prefix match on AvisarCliente
        /// would also hit its AposVencimento variant.
        /// </summary>
        public const string AvisarCliente = "AvisarCliente";
        public const string AvisarClienteAposVencimento = "AvisarClienteAposVencimento";
        public const string AvisarUsuario = "AvisarUsuario";
        public const string AvisarUsuarioAposVencimento = "AvisarUsuarioAposVencimento";
        public const string Bairro = "Bairro";
        public const string Cep = "Cep";
        public const string Cnpj = "Cnpj";
        public const string ComplementoDoEndereco = "ComplementoDoEndereco";
        public const string Cpf = "Cpf";
        public const string Crc = "Crc";
        public const string Dia = "Dia";
        public const string DiaUtil = "DiaUtil";
        /// <summary>
        /// DiasPrimeiroAviso and DiasSegundoAviso are distinct strings, as are Dia and DiaUtil
        /// above.
        /// </summary>
        public const string DiasPrimeiroAviso = "DiasPrimeiroAviso";
        public const string DiasSegundoAviso = "DiasSegundoAviso";
        public const string DocumentoObrigatorio = "DocumentoObrigatorio";
        public const string Email = "Email";
        public const string Fax = "Fax";
        public const string IdCliente = "IdCliente";
        public const string IdMunicipio = "IdMunicipio";
        public const string IdObrigacao = "IdObrigacao";
        public const string IdUsuario = "IdUsuario";
        /// <summary>
        /// IncrementoDiario and IsIncrementoDiario, and likewise IncrementoMensal and
        /// IsIncrementoMensal, are pairs of different names; the Is prefix makes each a separate
        /// string.
        /// </summary>
        public const string IncrementoDiario = "IncrementoDiario";
        public const string IncrementoMensal = "IncrementoMensal";
        public const string IsDiaria = "IsDiaria";
        /// <summary>
        /// IsIncluirDomingos and IsIncluirSabados differ only in their last word and are matched as
        /// whole strings.
        /// </summary>
        public const string IsIncluirDomingos = "IsIncluirDomingos";
        public const string IsIncluirSabados = "IsIncluirSabados";
        public const string IsIncrementoDiario = "IsIncrementoDiario";
        public const string IsIncrementoMensal = "IsIncrementoMensal";
        public const string Logradouro = "Logradouro";
        public const string MesInicial = "MesInicial";
        public const string Municipio = "Municipio";
        public const string Nome = "Nome";
        /// <summary>
        /// NumeroDoImovel is spelled with Do here, while other classes use other Numero forms; only
        /// the exact text matches.
        /// </summary>
        public const string NumeroDoImovel = "NumeroDoImovel";
        public const string Observacao = "Observacao";
        public const string Periodicidade = "Periodicidade";
        public const string PrazoPorCliente = "PrazoPorCliente";
        public const string Recorrente = "Recorrente";
        public const string Telefone = "Telefone";
        public const string Tipo = "Tipo";
    }
}
