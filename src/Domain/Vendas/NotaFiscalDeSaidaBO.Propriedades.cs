/*
 * Nests the property names of an outgoing invoice and its related records inside
 * NotaFiscalDeSaidaBO as string constants, one public static class per record type, so callers
 * write NotaFiscalDeSaidaBO.TVolume.PesoBruto and the like. Item adds a public class p with a few
 * names and a long set of private REF constants for its tax and value fields. Each value is the
 * constant's name, minus the REF prefix where there is one, so a constant and the property name it
 * stands for read the same.
 */
namespace Domain.Vendas
{
    /// <summary>Nomes das propriedades notificadas pelos setters da nota e dos seus itens.</summary>
    public partial class NotaFiscalDeSaidaBO
    {
        /// <summary>
        /// Names for a duplicata record: due date, installment number, principal and the retention,
        /// addition and discount amounts, plus ids for the note, a receivable, a forecast and a
        /// business unit.
        /// </summary>
        public static class TDuplicata
        {
            public const string DataVencimento = "DataVencimento";
            public const string IdContaAReceber = "IdContaAReceber";
            /// <summary>
            /// IdNota has the same text here as in TEvento, TNotaReferenciada, TVolume and Item.p,
            /// so a notice carrying IdNota does not by itself tell which of these record types
            /// raised it.
            /// </summary>
            public const string IdNota = "IdNota";
            public const string IdPrevisao = "IdPrevisao";
            public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
            public const string NumeroParcela = "NumeroParcela";
            public const string ValorDasRetencoes = "ValorDasRetencoes";
            public const string ValorDosAcrescimosAReceber = "ValorDosAcrescimosAReceber";
            public const string ValorDosDescontosAAplicar = "ValorDosDescontosAAplicar";
            public const string ValorPrincipal = "ValorPrincipal";
        }

        /// <summary>
        /// Names for an event tied to a note: its XML file, status code, timestamp, protocol
        /// number, event name and event type.
        /// </summary>
        public static class TEvento
        {
            public const string ArquivoXml = "ArquivoXml";
            public const string CodigoSituacao = "CodigoSituacao";
            public const string DataEHora = "DataEHora";
            public const string IdNota = "IdNota";
            public const string NomeEvento = "NomeEvento";
            public const string NumeroProtocolo = "NumeroProtocolo";
            public const string TipoDeEvento = "TipoDeEvento";
        }

        /// <summary>
        /// Holds one name only, for the note's stock movement.
        /// </summary>
        public static class TNotaFiscalDeSaida
        {
            public const string MovimentoDeEstoque = "MovimentoDeEstoque";
        }

        /// <summary>
        /// Two names: the ChaveDeAcesso text and the IdNota key.
        /// </summary>
        public static class TNotaReferenciada
        {
            public const string ChaveDeAcesso = "ChaveDeAcesso";
            public const string IdNota = "IdNota";
        }

        /// <summary>
        /// Names for a volume: kind, gross and net weight and quantity, tied to the note by IdNota.
        /// </summary>
        public static class TVolume
        {
            public const string Especie = "Especie";
            public const string IdNota = "IdNota";
            public const string PesoBruto = "PesoBruto";
            public const string PesoLiquido = "PesoLiquido";
            public const string Quantidade = "Quantidade";
        }

        public partial class Item
        {
            /// <summary>
            /// Public names for the item, reached as NotaFiscalDeSaidaBO.Item.p.PesoEmKg; its
            /// PesoEmKg text equals the private REFPesoEmKg below, so both constants produce the
            /// same string.
            /// </summary>
            public static class p
            {
                public const string ContratoDeVendaDeGraos = "ContratoDeVendaDeGraos";
                public const string IdNota = "IdNota";
                public const string ItemDeEstoque = "ItemDeEstoque";
                public const string LocalDeArmazenagem = "LocalDeArmazenagem";
                public const string Lote = "Lote";
                public const string PesoEmKg = "PesoEmKg";
                public const string UnidadeDeMedida = "UnidadeDeMedida";
            }

            /// <summary>
            /// Private to Item, so only Item's own code and its nested types can use these. Each
            /// value is the constant's name without the REF prefix, e.g. REFValorIcms holds
            /// ValorIcms.
            /// </summary>
            private const string REFAliquotaCofins = "AliquotaCofins";
            private const string REFAliquotaCofinsSt = "AliquotaCofinsSt";
            private const string REFAliquotaIbsUf = "AliquotaIbsUf";
            /// <summary>
            /// Several taxes come in rate, base and amount sets, e.g. AliquotaIcms, ValorBcIcms and
            /// ValorIcms; Pis, Cofins and Is follow the same pattern, as do the IcmsSt,
            /// IcmsUfDestino, IcmsDesonerado, PisSt and CofinsSt variants, each name being a
            /// separate string.
            /// </summary>
            private const string REFAliquotaIcms = "AliquotaIcms";
            private const string REFAliquotaIcmsDesonerado = "AliquotaIcmsDesonerado";
            private const string REFAliquotaIcmsInterestadual = "AliquotaIcmsInterestadual";
            private const string REFAliquotaIcmsSt = "AliquotaIcmsSt";
            private const string REFAliquotaIcmsUfDestino = "AliquotaIcmsUfDestino";
            private const string REFAliquotaIpi = "AliquotaIpi";
            private const string REFAliquotaIs = "AliquotaIs";
            private const string REFAliquotaIsEspecifica = "AliquotaIsEspecifica";
            private const string REFAliquotaPis = "AliquotaPis";
            private const string REFAliquotaPisSt = "AliquotaPisSt";
            private const string REFCEnqIpi = "CEnqIpi";
            private const string REFCfopSaida = "CfopSaida";
            private const string REFCodificacaoDoCredito = "CodificacaoDoCredito";
            private const string REFCodificacaoDoDebito = "CodificacaoDoDebito";
            private const string REFCodigoBeneficioFiscalUF = "CodigoBeneficioFiscalUF";
            private const string REFCsosn = "Csosn";
            private const string REFCstCofins = "CstCofins";
            private const string REFCstIcms = "CstIcms";
            private const string REFCstIpi = "CstIpi";
            private const string REFCstPis = "CstPis";
            private const string REFEspecificacoes = "Especificacoes";
            /// <summary>
            /// IdClassTribIBSCBS and IdCstIBSCBS spell IBSCBS in capitals while REFValorBcIbsCbs
            /// uses mixed case; the strings differ, so each must be used exactly as written.
            /// </summary>
            private const string REFIdClassTribIBSCBS = "IdClassTribIBSCBS";
            private const string REFIdClassTribIS = "IdClassTribIS";
            private const string REFIdContratoDeServicos = "IdContratoDeServicos";
            private const string REFIdCstIBSCBS = "IdCstIBSCBS";
            private const string REFIdCstIS = "IdCstIS";
            private const string REFIdImovelRural = "IdImovelRural";
            private const string REFIdRomaneio = "IdRomaneio";
            private const string REFInformacoesAdicionais = "InformacoesAdicionais";
            private const string REFIsIsentoDeRetencoes = "IsIsentoDeRetencoes";
            private const string REFModalidadeBcIcms = "ModalidadeBcIcms";
            private const string REFModalidadeBcIcmsSt = "ModalidadeBcIcmsSt";
            private const string REFMotivoDesoneracaoIcms = "MotivoDesoneracaoIcms";
            private const string REFORMA = "ORMA";
            private const string REFPercDiferimentoIbsUf = "PercDiferimentoIbsUf";
            private const string REFPercDiferimentoIcms = "PercDiferimentoIcms";
            private const string REFPercReducaoBcIcms = "PercReducaoBcIcms";
            private const string REFPesoEmKg = "PesoEmKg";
            /// <summary>
            /// REFQuantidade and REFQuantidadeTributavelIs are separate names, as are
            /// REFValorUnitario, REFValorTotal and REFValorLiquido.
            /// </summary>
            private const string REFQuantidade = "Quantidade";
            private const string REFQuantidadeTributavelIs = "QuantidadeTributavelIs";
            private const string REFUTribIs = "UTribIs";
            private const string REFValorAcrescimosEDescontos = "ValorAcrescimosEDescontos";
            private const string REFValorBcCofins = "ValorBcCofins";
            private const string REFValorBcCofinsSt = "ValorBcCofinsSt";
            private const string REFValorBcIbsCbs = "ValorBcIbsCbs";
            private const string REFValorBcIcms = "ValorBcIcms";
            private const string REFValorBcIcmsDesonerado = "ValorBcIcmsDesonerado";
            private const string REFValorBcIcmsSt = "ValorBcIcmsSt";
            private const string REFValorBcIcmsUfDestino = "ValorBcIcmsUfDestino";
            private const string REFValorBcIs = "ValorBcIs";
            private const string REFValorBcPis = "ValorBcPis";
            private const string REFValorBcPisSt = "ValorBcPisSt";
            private const string REFValorCofins = "ValorCofins";
            private const string REFValorCofinsSt = "ValorCofinsSt";
            private const string REFValorDesconto = "ValorDesconto";
            private const string REFValorDevolucaoTributoIbsUf = "ValorDevolucaoTributoIbsUf";
            private const string REFValorDiferimentoIbsUf = "ValorDiferimentoIbsUf";
            private const string REFValorFrete = "ValorFrete";
            private const string REFValorIcms = "ValorIcms";
            private const string REFValorIcmsDesonerado = "ValorIcmsDesonerado";
            private const string REFValorIcmsSt = "ValorIcmsSt";
            private const string REFValorIcmsUfDestino = "ValorIcmsUfDestino";
            private const string REFValorIpi = "ValorIpi";
            private const string REFValorIs = "ValorIs";
            private const string REFValorLiquido = "ValorLiquido";
            private const string REFValorOutrasDespesas = "ValorOutrasDespesas";
            private const string REFValorPis = "ValorPis";
            private const string REFValorPisSt = "ValorPisSt";
            private const string REFValorSeguro = "ValorSeguro";
            private const string REFValorTotal = "ValorTotal";
            private const string REFValorUnitario = "ValorUnitario";
        }
    }
}
