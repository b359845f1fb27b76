/*
 * Sixty-four string constants in namespace Domain.Graos, each equal to its own identifier, so
 * every name has one compile-time spelling. As consts they are inlined into callers and usable as
 * switch case labels; changing a value requires rebuilding dependent assemblies.
 */
namespace Domain.Graos
{
    /// <summary>Nomes das propriedades notificadas pelos setters.</summary>
    public static class JSI
    {
        /// <summary>
        /// CentroDeCustoDoFrete and IdCentroDeCustoFrete (below) use different word orders, DoFrete
        /// versus Frete; each must be spelled exactly as written here.
        /// </summary>
        public const string CentroDeCustoDoFrete = "CentroDeCustoDoFrete";
        public const string DataDaEntrada = "DataDaEntrada";
        public const string DataFechamentoFrete = "DataFechamentoFrete";
        /// <summary>
        /// DeclarouSojaIntacta, NumeroTesteSojaIntacta and TesteSojaIntactaPositivo are three
        /// unrelated strings for comparison purposes, even though they share words.
        /// </summary>
        public const string DeclarouSojaIntacta = "DeclarouSojaIntacta";
        public const string FretePorTonelada = "FretePorTonelada";
        public const string HoraDaEntrada = "HoraDaEntrada";
        public const string IdAnoAgricola = "IdAnoAgricola";
        public const string IdAutorizacaoDePagamentoDoFrete = "IdAutorizacaoDePagamentoDoFrete";
        public const string IdCentroDeCustoFrete = "IdCentroDeCustoFrete";
        public const string IdContaDebitoFrete = "IdContaDebitoFrete";
        public const string IdDeterminacaoDeUmidade = "IdDeterminacaoDeUmidade";
        public const string IdFazenda = "IdFazenda";
        /// <summary>
        /// This text is identical to Jr.IdItemDeEstoque and NomesDasPropriedades.IdItemDeEstoque,
        /// so any of the three constants compares equal to the same name.
        /// </summary>
        public const string IdItemDeEstoque = "IdItemDeEstoque";
        public const string IdLavoura = "IdLavoura";
        public const string IdLocalDeArmazenagem = "IdLocalDeArmazenagem";
        public const string IdLote = "IdLote";
        public const string IdPesagem = "IdPesagem";
        public const string IdProdutor = "IdProdutor";
        public const string IdRomaneio = "IdRomaneio";
        public const string IdTabelaDeClassificacao = "IdTabelaDeClassificacao";
        public const string IdTransportadora = "IdTransportadora";
        public const string IdUsuario = "IdUsuario";
        public const string IdVariavel = "IdVariavel";
        public const string IsDescontoFixado = "IsDescontoFixado";
        public const string ItemDeEstoque = "ItemDeEstoque";
        public const string Lavoura = "Lavoura";
        public const string LocalDeArmazenagem = "LocalDeArmazenagem";
        public const string Lote = "Lote";
        public const string MovimentoDeEstoque = "MovimentoDeEstoque";
        public const string NomeDoMotorista = "NomeDoMotorista";
        public const string NumeroDeContentores = "NumeroDeContentores";
        public const string NumeroDoConhecimento = "NumeroDoConhecimento";
        public const string NumeroNotaFiscalOrigem = "NumeroNotaFiscalOrigem";
        public const string NumeroRomaneioOrigem = "NumeroRomaneioOrigem";
        public const string NumeroTesteSojaIntacta = "NumeroTesteSojaIntacta";
        public const string Observacoes = "Observacoes";
        public const string PMSSeco = "PMSSeco";
        public const string PMSUmido = "PMSUmido";
        public const string PercentagemDesconto = "PercentagemDesconto";
        public const string PercentagemObservada = "PercentagemObservada";
        /// <summary>
        /// PesoBase, PesoBaseDescontoFrete and PesoBaseFrete start alike; a prefix test on PesoBase
        /// would match all three, so compare whole strings.
        /// </summary>
        public const string PesoBase = "PesoBase";
        public const string PesoBaseDescontoFrete = "PesoBaseDescontoFrete";
        public const string PesoBaseFrete = "PesoBaseFrete";
        public const string PesoBruto = "PesoBruto";
        public const string PesoDesconto = "PesoDesconto";
        public const string PesoLimpoESeco = "PesoLimpoESeco";
        public const string PesoLiquido = "PesoLiquido";
        public const string PesoPorContentor = "PesoPorContentor";
        /// <summary>
        /// PlacaDoVeiculo1 and PlacaDoVeiculo2 carry the digit as part of the name; the two texts
        /// differ only in that last character.
        /// </summary>
        public const string PlacaDoVeiculo1 = "PlacaDoVeiculo1";
        public const string PlacaDoVeiculo2 = "PlacaDoVeiculo2";
        public const string PrecoReferenciaDescontoFrete = "PrecoReferenciaDescontoFrete";
        /// <summary>
        /// The three QuantidadeDescarte names differ only after the shared prefix; each is its own
        /// exact string.
        /// </summary>
        public const string QuantidadeDescarteDeColheita = "QuantidadeDescarteDeColheita";
        public const string QuantidadeDescarteDeEmbalamento = "QuantidadeDescarteDeEmbalamento";
        public const string QuantidadeDescartePreLimpeza = "QuantidadeDescartePreLimpeza";
        public const string Safra = "Safra";
        public const string Tara = "Tara";
        public const string TesteSojaIntactaPositivo = "TesteSojaIntactaPositivo";
        /// <summary>
        /// Tipo and TipoDeOrigem are distinct; Tipo is short enough that a Contains test would also
        /// hit TipoDeOrigem.
        /// </summary>
        public const string Tipo = "Tipo";
        public const string TipoDeOrigem = "TipoDeOrigem";
        public const string Transportadora = "Transportadora";
        /// <summary>
        /// ValorBrutoFrete, ValorDescontoFrete and ValorLiquidoFrete are separate names; nothing
        /// here computes one from the others, the constants only fix their spelling.
        /// </summary>
        public const string ValorBrutoFrete = "ValorBrutoFrete";
        public const string ValorDescontoFrete = "ValorDescontoFrete";
        public const string ValorLiquidoFrete = "ValorLiquidoFrete";
        public const string ValorUnitario = "ValorUnitario";
    }
}
