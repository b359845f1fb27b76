/*
 * Holds the IBS/CBS and IS values of one fiscal-document item as nullable backing fields behind
 * change-guarded properties. Each setter compares the incoming value with the stored one and
 * returns early when they are equal. Otherwise it stores the value and then passes the matching jr
 * member to ln, so ln runs only on real changes. Atualiza copies a whole IbsCbsDTO into the
 * properties in a fixed order, flattening its nested groups through null-conditional reads.
 * OrigemChanged can be attached to a parent's PropertyChanged event to copy the parent's Id into
 * IdOrigem. The using static directive lets the static members and nested types of IbsCbsIsDTO be
 * named without a prefix.
 */
using static DataTransfer.DTO.IbsCbsIsDTO;
using System;
using System.ComponentModel;

namespace Domain.Vendas
{
    /// <summary>
    /// Business object representing the IBS/CBS fields (grupo IBSCBS) of an item of a fiscal document.
    /// </summary>
    public class IbsCbsBO : BasicBO
    {
        /// <summary>
        /// Starts as null, and idOrigem starts as 0. Because the setters return on equality,
        /// assigning null to Origem or 0 to IdOrigem on a fresh instance stores nothing and does
        /// not call ln.
        /// </summary>
        private string origem;
        private int idOrigem;
        /// <summary>
        /// The IS group covers the CST and class ids, base, rates, taxable unit, quantity and
        /// value. In this class only their own property setters write these fields. Atualiza reads
        /// no IS data, so they keep their values across Atualiza calls.
        /// </summary>
        private System.Nullable<int> idCstIS;
        private System.Nullable<int> idClassTribIS;
        private System.Nullable<decimal> valorBcIs;
        private System.Nullable<decimal> aliquotaIs;
        private System.Nullable<decimal> aliquotaIsEspecifica;
        /// <summary>
        /// A string, so its setter uses ordinal comparison rather than the Nullable.Equals check
        /// used by the numeric IS fields around it.
        /// </summary>
        private string uTribIs;
        private System.Nullable<decimal> quantidadeTributavelIs;
        private System.Nullable<decimal> valorIs;
        /// <summary>
        /// Atualiza fills these two ids from the Id of the DTO's SituacaoTributaria and
        /// ClasseTributaria objects, or with null when either object is absent.
        /// </summary>
        private System.Nullable<int> idCstIBSCBS;
        private System.Nullable<int> idClassTribIBSCBS;
        /// <summary>
        /// Read from IbsCbsRegimeGeral.ValorBcIbsCbs. It becomes null whenever the general-regime
        /// group of the DTO is null.
        /// </summary>
        private System.Nullable<decimal> valorBcIbsCbs;
        /// <summary>
        /// The UF block runs from here to valorIbsUf. Each field maps to one member of
        /// IbsCbsRegimeGeral.IbsDaUF or of its Diferido and ReducaoDeAliquota subgroups, so a
        /// missing subgroup nulls only the fields that come from it.
        /// </summary>
        private System.Nullable<decimal> aliquotaIbsUf;
        private System.Nullable<decimal> percDiferimentoIbsUf;
        private System.Nullable<decimal> valorDiferimentoIbsUf;
        private System.Nullable<decimal> valorDevolucaoTributoIbsUf;
        private System.Nullable<decimal> percReducaoAliquotaIbsUf;
        private System.Nullable<decimal> aliquotaEfetivaIbsUf;
        private System.Nullable<decimal> valorIbsUf;
        /// <summary>
        /// The municipality block mirrors the UF block field for field, read from
        /// IbsCbsRegimeGeral.IbsDoMunicipio and its Diferido and ReducaoDeAliquota subgroups.
        /// </summary>
        private System.Nullable<decimal> aliquotaIbsMunicipio;
        private System.Nullable<decimal> percDiferimentoIbsMunicipio;
        private System.Nullable<decimal> valorDiferimentoIbsMunicipio;
        private System.Nullable<decimal> valorDevolucaoTributoIbsMunicipio;
        private System.Nullable<decimal> percReducaoAliquotaIbsMunicipio;
        private System.Nullable<decimal> aliquotaEfetivaIbsMunicipio;
        private System.Nullable<decimal> valorIbsMunicipio;
        /// <summary>
        /// Copied as given from IbsCbsRegimeGeral.ValorIbs. Nothing here derives it from valorIbsUf
        /// and valorIbsMunicipio or checks it against them.
        /// </summary>
        private System.Nullable<decimal> valorIbs;
        /// <summary>
        /// The CBS block has the same shape as the UF and municipality blocks, read from
        /// IbsCbsRegimeGeral.Cbs.
        /// </summary>
        private System.Nullable<decimal> aliquotaCbs;
        private System.Nullable<decimal> percDiferimentoCbs;
        private System.Nullable<decimal> valorDiferimentoCbs;
        private System.Nullable<decimal> valorDevolucaoTributoCbs;
        private System.Nullable<decimal> percReducaoAliquotaCbs;
        private System.Nullable<decimal> aliquotaEfetivaCbs;
        private System.Nullable<decimal> valorCbs;
        /// <summary>
        /// The presumed-credit block holds a string code, a base, and a percentage, value and
        /// suspensive-condition value for IBS and again for CBS. All come from
        /// CreditoPresumidoOperacao.
        /// </summary>
        private string codigoCredPresOper;
        private System.Nullable<decimal> valorBcCredPresOper;
        private System.Nullable<decimal> percCredPresIbs;
        private System.Nullable<decimal> valorCredPresIbs;
        private System.Nullable<decimal> valorCredPresCondSusIbs;
        private System.Nullable<decimal> percCredPresCbs;
        private System.Nullable<decimal> valorCredPresCbs;
        private System.Nullable<decimal> valorCredPresCondSusCbs;
        /// <summary>
        /// Standard monophasic quantity, ad rem rates and values, read from
        /// IbsCbsMonofasico.IbsCbsMonofasicoPadrao.
        /// </summary>
        private System.Nullable<decimal> qBcMonofasia;
        private System.Nullable<decimal> aliquotaAdRemIbs;
        private System.Nullable<decimal> aliquotaAdRemCbs;
        private System.Nullable<decimal> valorIbsMonofasico;
        private System.Nullable<decimal> valorCbsMonofasica;
        /// <summary>
        /// Monophasic values subject to retention, read from IbsCbsMonofasicoSujeitoARetencao. They
        /// have the same five-field shape as the standard group above.
        /// </summary>
        private System.Nullable<decimal> qBcMonofasiaRetencao;
        private System.Nullable<decimal> aliquotaAdRemIbsRetencao;
        private System.Nullable<decimal> valorIbsMonofasicoRetencao;
        private System.Nullable<decimal> aliquotaAdRemCbsRetencao;
        private System.Nullable<decimal> valorCbsMonofasicaRetencao;
        /// <summary>
        /// Monophasic values retained earlier, read from IbsCbsMonofasicoRetidoAnteriormente, again
        /// with a quantity, two rates and two values.
        /// </summary>
        private System.Nullable<decimal> qBcMonofasiaRetida;
        private System.Nullable<decimal> aliquotaAdRemIbsRetida;
        private System.Nullable<decimal> valorIbsMonofasicoRetido;
        private System.Nullable<decimal> aliquotaAdRemCbsRetida;
        private System.Nullable<decimal> valorCbsMonofasicaRetida;
        /// <summary>
        /// Atualiza fills both deferral percentages from the AliquotaIbs and AliquotaCbs members of
        /// IbsCbsMonofasicoDiferido.
        /// </summary>
        private System.Nullable<decimal> percDiferimentoIbsMonofasia;
        private System.Nullable<decimal> valorIbsMonofasicoDiferido;
        private System.Nullable<decimal> percDiferimentoCbsMonofasia;
        private System.Nullable<decimal> valorCbsMonofasicaDiferida;
        /// <summary>
        /// Item totals are read straight from IbsCbsMonofasico. They stay filled when its subgroups
        /// are null, but are cleared when IbsCbsMonofasico itself is null.
        /// </summary>
        private System.Nullable<decimal> valorTotalIbsMonofasicoItem;
        private System.Nullable<decimal> valorTotalCbsMonofasicaItem;
        /// <summary>
        /// Transferred IBS and CBS values, read from TransferenciaDeCredito.
        /// </summary>
        private System.Nullable<decimal> valorIbsTransferido;
        private System.Nullable<decimal> valorCbsTransferido;
        /// <summary>
        /// ZFM presumed credit: the period and type are held as strings and compared ordinally, and
        /// the value is a nullable decimal. All three come from CreditoPresumidoIbsZfm.
        /// </summary>
        private string competApurCredPresIbsZfm;
        private string tipoCredPresIbsZfm;
        private System.Nullable<decimal> valorCredPresIbsZfm;
        /// <summary>
        /// Regular-taxation ids, rates and values, read from IbsCbsRegimeGeral.TributacaoRegular.
        /// The ids arrive as plain ids, not as nested objects.
        /// </summary>
        private System.Nullable<int> idCstRegularIbsCbs;
        private System.Nullable<int> idClassTribRegularIbsCbs;
        private System.Nullable<decimal> aliquotaRegularIbsUf;
        private System.Nullable<decimal> valorRegularIbsUf;
        private System.Nullable<decimal> aliquotaRegularIbsMunicipio;
        private System.Nullable<decimal> valorRegularIbsMunicipio;
        private System.Nullable<decimal> aliquotaRegularCbs;
        private System.Nullable<decimal> valorRegularCbs;

        /// <summary>Origem of the record.</summary>
        public string Origem
        {
            get
            {
                return this.origem;
            }
            set
            {
                // Ordinal comparison is case-sensitive and treats null and "" as different values.
                // Changing Origem from null to "" stores the new value and calls ln, and so does
                // changing "a" to "A".
                if (string.Equals(this.origem, value, StringComparison.Ordinal))
                    return;
                this.origem = value;
                // The field already holds the new value when ln is called, so any read of Origem
                // made from inside ln returns it.
                this.ln(IbsCbsBO.jr.Origem);
            }
        }

        /// <summary>Id of the parent element.</summary>
        public int IdOrigem
        {
            get
            {
                return this.idOrigem;
            }
            set
            {
                // A plain int comparison. Setting IdOrigem to 7 twice stores it and calls ln only
                // the first time.
                if (this.idOrigem == value)
                    return;
                this.idOrigem = value;
                // OrigemChanged also writes IdOrigem through this setter, so a parent Id change
                // reaches ln only when it differs from the current value.
                this.ln(IbsCbsBO.jr.IdOrigem);
            }
        }

        /// <summary>Id of the CST IS.</summary>
        public System.Nullable<int> IdCstIS
        {
            get
            {
                return this.idCstIS;
            }
            set
            {
                // Nullable.Equals is true when both sides are null or both hold equal values. Null
                // against 0 is unequal, so both clearing an id and setting it from null to 0 count
                // as changes.
                if (System.Nullable.Equals<int>(this.idCstIS, value))
                    return;
                this.idCstIS = value;
                this.ln(IbsCbsBO.jr.IdCstIS);
            }
        }

        /// <summary>Id of the class of tax IS.</summary>
        public System.Nullable<int> IdClassTribIS
        {
            get
            {
                return this.idClassTribIS;
            }
            set
            {
                // With 3 stored, assigning 3 returns here. Assigning null stores null and calls
                // ln.
                if (System.Nullable.Equals<int>(this.idClassTribIS, value))
                    return;
                this.idClassTribIS = value;
                this.ln(IbsCbsBO.jr.IdClassTribIS);
            }
        }

        /// <summary>Valor BC IS.</summary>
        public System.Nullable<decimal> ValorBcIs
        {
            get
            {
                return this.valorBcIs;
            }
            set
            {
                // Decimal equality ignores scale. With 10.5m stored, assigning 10.50m returns
                // here, so the field keeps 10.5m and its ToString still gives 10.5 rather than
                // 10.50.
                if (System.Nullable.Equals<decimal>(this.valorBcIs, value))
                    return;
                this.valorBcIs = value;
                this.ln(IbsCbsBO.jr.ValorBcIs);
            }
        }

        /// <summary>Alíquota IS.</summary>
        public System.Nullable<decimal> AliquotaIs
        {
            get
            {
                return this.aliquotaIs;
            }
            set
            {
                // A rate of 0m over a stored null is a change and calls ln. A second 0m, or 0.00m,
                // is not a change.
                if (System.Nullable.Equals<decimal>(this.aliquotaIs, value))
                    return;
                this.aliquotaIs = value;
                this.ln(IbsCbsBO.jr.AliquotaIs);
            }
        }

        /// <summary>Alíquota específica IS.</summary>
        public System.Nullable<decimal> AliquotaIsEspecifica
        {
            get
            {
                return this.aliquotaIsEspecifica;
            }
            set
            {
                // Follows the same null-aware decimal rule as AliquotaIs. Only a different numeric
                // value, or a switch between null and a value, gets past this check.
                if (System.Nullable.Equals<decimal>(this.aliquotaIsEspecifica, value))
                    return;
                this.aliquotaIsEspecifica = value;
                this.ln(IbsCbsBO.jr.AliquotaIsEspecifica);
            }
        }

        /// <summary>Unidade tributável (UTrib) IS.</summary>
        public string UTribIs
        {
            get
            {
                return this.uTribIs;
            }
            set
            {
                // The unit is compared ordinally, so "kg" replacing "KG" is a change and calls ln,
                // while re-assigning the same casing is not.
                if (string.Equals(this.uTribIs, value, StringComparison.Ordinal))
                    return;
                this.uTribIs = value;
                this.ln(IbsCbsBO.jr.UTribIs);
            }
        }

        /// <summary>Quantidade tributável IS.</summary>
        public System.Nullable<decimal> QuantidadeTributavelIs
        {
            get
            {
                return this.quantidadeTributavelIs;
            }
            set
            {
                // A quantity of 3m assigned over 3.000m counts as equal, so the stored 3.000m
                // stays and ln is not called.
                if (System.Nullable.Equals<decimal>(this.quantidadeTributavelIs, value))
                    return;
                this.quantidadeTributavelIs = value;
                this.ln(IbsCbsBO.jr.QuantidadeTributavelIs);
            }
        }

        /// <summary>Valor IS.</summary>
        public System.Nullable<decimal> ValorIs
        {
            get
            {
                return this.valorIs;
            }
            set
            {
                // Clearing the value to null while a number is stored is unequal, so the field
                // becomes null and ln runs.
                if (System.Nullable.Equals<decimal>(this.valorIs, value))
                    return;
                this.valorIs = value;
                this.ln(IbsCbsBO.jr.ValorIs);
            }
        }

        /// <summary>Id of the CST IBS/CBS.</summary>
        public System.Nullable<int> IdCstIBSCBS
        {
            get
            {
                return this.idCstIBSCBS;
            }
            set
            {
                // Each id assignment is checked on its own. Setting IdCstIBSCBS does not touch
                // IdClassTribIBSCBS, even when Atualiza sets both in a row.
                if (System.Nullable.Equals<int>(this.idCstIBSCBS, value))
                    return;
                this.idCstIBSCBS = value;
                this.ln(IbsCbsBO.jr.IdCstIBSCBS);
            }
        }

        /// <summary>Id of the class of tax IBS/CBS.</summary>
        public System.Nullable<int> IdClassTribIBSCBS
        {
            get
            {
                return this.idClassTribIBSCBS;
            }
            set
            {
                // When Atualiza sets this to null because ClasseTributaria is absent, ln runs only
                // if an id was stored before.
                if (System.Nullable.Equals<int>(this.idClassTribIBSCBS, value))
                    return;
                this.idClassTribIBSCBS = value;
                this.ln(IbsCbsBO.jr.IdClassTribIBSCBS);
            }
        }

        /// <summary>Valor BC IBS/CBS.</summary>
        public System.Nullable<decimal> ValorBcIbsCbs
        {
            get
            {
                return this.valorBcIbsCbs;
            }
            set
            {
                // The base is compared by value. Reassigning 100m over 100.00m leaves the field
                // and ln untouched.
                if (System.Nullable.Equals<decimal>(this.valorBcIbsCbs, value))
                    return;
                this.valorBcIbsCbs = value;
                this.ln(IbsCbsBO.jr.ValorBcIbsCbs);
            }
        }

        /// <summary>Alíquota IBS da UF.</summary>
        public System.Nullable<decimal> AliquotaIbsUf
        {
            get
            {
                return this.aliquotaIbsUf;
            }
            set
            {
                // The UF rate is stored as given. This class does not check its range or relate it
                // to the effective rate or the reduction percentage.
                if (System.Nullable.Equals<decimal>(this.aliquotaIbsUf, value))
                    return;
                this.aliquotaIbsUf = value;
                this.ln(IbsCbsBO.jr.AliquotaIbsUf);
            }
        }

        /// <summary>Percentual de diferimento do IBS da UF.</summary>
        public System.Nullable<decimal> PercDiferimentoIbsUf
        {
            get
            {
                return this.percDiferimentoIbsUf;
            }
            set
            {
                // A deferral percentage of 0m and null are distinct here: switching between them
                // counts as a change.
                if (System.Nullable.Equals<decimal>(this.percDiferimentoIbsUf, value))
                    return;
                this.percDiferimentoIbsUf = value;
                this.ln(IbsCbsBO.jr.PercDiferimentoIbsUf);
            }
        }

        /// <summary>Valor de diferimento do IBS da UF.</summary>
        public System.Nullable<decimal> ValorDiferimentoIbsUf
        {
            get
            {
                return this.valorDiferimentoIbsUf;
            }
            set
            {
                // The deferral value is kept separately from the percentage. Nothing here
                // recomputes one from the other when either changes.
                if (System.Nullable.Equals<decimal>(this.valorDiferimentoIbsUf, value))
                    return;
                this.valorDiferimentoIbsUf = value;
                this.ln(IbsCbsBO.jr.ValorDiferimentoIbsUf);
            }
        }

        /// <summary>Valor da devolução do tributo do IBS da UF.</summary>
        public System.Nullable<decimal> ValorDevolucaoTributoIbsUf
        {
            get
            {
                return this.valorDevolucaoTributoIbsUf;
            }
            set
            {
                // Stored only when it differs from the current value, like every decimal property
                // in this class.
                if (System.Nullable.Equals<decimal>(this.valorDevolucaoTributoIbsUf, value))
                    return;
                this.valorDevolucaoTributoIbsUf = value;
                this.ln(IbsCbsBO.jr.ValorDevolucaoTributoIbsUf);
            }
        }

        /// <summary>Percentual de redução da alíquota do IBS da UF.</summary>
        public System.Nullable<decimal> PercReducaoAliquotaIbsUf
        {
            get
            {
                return this.percReducaoAliquotaIbsUf;
            }
            set
            {
                // With 20m stored, assigning 20.0m returns here, and the field still holds 20m.
                if (System.Nullable.Equals<decimal>(this.percReducaoAliquotaIbsUf, value))
                    return;
                this.percReducaoAliquotaIbsUf = value;
                this.ln(IbsCbsBO.jr.PercReducaoAliquotaIbsUf);
            }
        }

        /// <summary>Alíquota efetiva IBS da UF.</summary>
        public System.Nullable<decimal> AliquotaEfetivaIbsUf
        {
            get
            {
                return this.aliquotaEfetivaIbsUf;
            }
            set
            {
                // The effective rate is an independent field. Changing PercReducaoAliquotaIbsUf or
                // AliquotaIbsUf does not update it.
                if (System.Nullable.Equals<decimal>(this.aliquotaEfetivaIbsUf, value))
                    return;
                this.aliquotaEfetivaIbsUf = value;
                this.ln(IbsCbsBO.jr.AliquotaEfetivaIbsUf);
            }
        }

        /// <summary>Valor do tributo IBS da UF.</summary>
        public System.Nullable<decimal> ValorIbsUf
        {
            get
            {
                return this.valorIbsUf;
            }
            set
            {
                // Null-aware compare: 0m to null and null to 0m both call ln, while 0m to 0.00m
                // does not.
                if (System.Nullable.Equals<decimal>(this.valorIbsUf, value))
                    return;
                this.valorIbsUf = value;
                this.ln(IbsCbsBO.jr.ValorIbsUf);
            }
        }

        /// <summary>Alíquota do IBS do município.</summary>
        public System.Nullable<decimal> AliquotaIbsMunicipio
        {
            get
            {
                return this.aliquotaIbsMunicipio;
            }
            set
            {
                // The municipality setters use the same null-aware decimal check as the UF ones.
                // Only a real change in numeric value or in nullness reaches ln.
                if (System.Nullable.Equals<decimal>(this.aliquotaIbsMunicipio, value))
                    return;
                this.aliquotaIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.AliquotaIbsMunicipio);
            }
        }

        /// <summary>Percentual de diferimento do IBS do município.</summary>
        public System.Nullable<decimal> PercDiferimentoIbsMunicipio
        {
            get
            {
                return this.percDiferimentoIbsMunicipio;
            }
            set
            {
                // Assigning null when null is already stored returns without calling ln, which is
                // the common case when Atualiza meets an absent Diferido group.
                if (System.Nullable.Equals<decimal>(this.percDiferimentoIbsMunicipio, value))
                    return;
                this.percDiferimentoIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.PercDiferimentoIbsMunicipio);
            }
        }

        /// <summary>Valor de diferimento do IBS do município.</summary>
        public System.Nullable<decimal> ValorDiferimentoIbsMunicipio
        {
            get
            {
                return this.valorDiferimentoIbsMunicipio;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorDiferimentoIbsMunicipio, value))
                    return;
                this.valorDiferimentoIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.ValorDiferimentoIbsMunicipio);
            }
        }

        /// <summary>Valor da devolução do tributo do IBS do município.</summary>
        public System.Nullable<decimal> ValorDevolucaoTributoIbsMunicipio
        {
            get
            {
                return this.valorDevolucaoTributoIbsMunicipio;
            }
            set
            {
                // Stored and reported through ln only when the refunded amount actually differs.
                if (System.Nullable.Equals<decimal>(this.valorDevolucaoTributoIbsMunicipio, value))
                    return;
                this.valorDevolucaoTributoIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.ValorDevolucaoTributoIbsMunicipio);
            }
        }

        /// <summary>Percentual de redução da alíquota do IBS do município.</summary>
        public System.Nullable<decimal> PercReducaoAliquotaIbsMunicipio
        {
            get
            {
                return this.percReducaoAliquotaIbsMunicipio;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.percReducaoAliquotaIbsMunicipio, value))
                    return;
                this.percReducaoAliquotaIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.PercReducaoAliquotaIbsMunicipio);
            }
        }

        /// <summary>Alíquota efetiva IBS do município.</summary>
        public System.Nullable<decimal> AliquotaEfetivaIbsMunicipio
        {
            get
            {
                return this.aliquotaEfetivaIbsMunicipio;
            }
            set
            {
                // Kept apart from AliquotaIbsMunicipio and PercReducaoAliquotaIbsMunicipio, with
                // no derivation between them here.
                if (System.Nullable.Equals<decimal>(this.aliquotaEfetivaIbsMunicipio, value))
                    return;
                this.aliquotaEfetivaIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.AliquotaEfetivaIbsMunicipio);
            }
        }

        /// <summary>Valor do tributo IBS do município.</summary>
        public System.Nullable<decimal> ValorIbsMunicipio
        {
            get
            {
                return this.valorIbsMunicipio;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorIbsMunicipio, value))
                    return;
                this.valorIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.ValorIbsMunicipio);
            }
        }

        /// <summary>Valor total do IBS.</summary>
        public System.Nullable<decimal> ValorIbs
        {
            get
            {
                return this.valorIbs;
            }
            set
            {
                // This total is assigned directly, so a caller that changes ValorIbsUf alone
                // leaves ValorIbs as it was.
                if (System.Nullable.Equals<decimal>(this.valorIbs, value))
                    return;
                this.valorIbs = value;
                this.ln(IbsCbsBO.jr.ValorIbs);
            }
        }

        /// <summary>Alíquota do CBS.</summary>
        public System.Nullable<decimal> AliquotaCbs
        {
            get
            {
                return this.aliquotaCbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.aliquotaCbs, value))
                    return;
                this.aliquotaCbs = value;
                this.ln(IbsCbsBO.jr.AliquotaCbs);
            }
        }

        /// <summary>Percentual de diferimento do CBS.</summary>
        public System.Nullable<decimal> PercDiferimentoCbs
        {
            get
            {
                return this.percDiferimentoCbs;
            }
            set
            {
                // CBS deferral: 5m replacing 5.00m is equal and returns, while 5m replacing null
                // is stored and calls ln.
                if (System.Nullable.Equals<decimal>(this.percDiferimentoCbs, value))
                    return;
                this.percDiferimentoCbs = value;
                this.ln(IbsCbsBO.jr.PercDiferimentoCbs);
            }
        }

        /// <summary>Valor de diferimento do CBS.</summary>
        public System.Nullable<decimal> ValorDiferimentoCbs
        {
            get
            {
                return this.valorDiferimentoCbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorDiferimentoCbs, value))
                    return;
                this.valorDiferimentoCbs = value;
                this.ln(IbsCbsBO.jr.ValorDiferimentoCbs);
            }
        }

        /// <summary>Valor da devolução do tributo do CBS.</summary>
        public System.Nullable<decimal> ValorDevolucaoTributoCbs
        {
            get
            {
                return this.valorDevolucaoTributoCbs;
            }
            set
            {
                // The CBS setters follow the same pattern as the IBS ones: compare, return on
                // equality, store, then call ln.
                if (System.Nullable.Equals<decimal>(this.valorDevolucaoTributoCbs, value))
                    return;
                this.valorDevolucaoTributoCbs = value;
                this.ln(IbsCbsBO.jr.ValorDevolucaoTributoCbs);
            }
        }

        /// <summary>Percentual de redução da alíquota do CBS.</summary>
        public System.Nullable<decimal> PercReducaoAliquotaCbs
        {
            get
            {
                return this.percReducaoAliquotaCbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.percReducaoAliquotaCbs, value))
                    return;
                this.percReducaoAliquotaCbs = value;
                this.ln(IbsCbsBO.jr.PercReducaoAliquotaCbs);
            }
        }

        /// <summary>Alíquota efetiva do CBS.</summary>
        public System.Nullable<decimal> AliquotaEfetivaCbs
        {
            get
            {
                return this.aliquotaEfetivaCbs;
            }
            set
            {
                // The effective CBS rate is not derived from AliquotaCbs or PercReducaoAliquotaCbs
                // here.
                if (System.Nullable.Equals<decimal>(this.aliquotaEfetivaCbs, value))
                    return;
                this.aliquotaEfetivaCbs = value;
                this.ln(IbsCbsBO.jr.AliquotaEfetivaCbs);
            }
        }

        /// <summary>Valor do tributo CBS.</summary>
        public System.Nullable<decimal> ValorCbs
        {
            get
            {
                return this.valorCbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorCbs, value))
                    return;
                this.valorCbs = value;
                this.ln(IbsCbsBO.jr.ValorCbs);
            }
        }

        /// <summary>Código do crédito presumido da operação.</summary>
        public string CodigoCredPresOper
        {
            get
            {
                return this.codigoCredPresOper;
            }
            set
            {
                // The code is compared ordinally. Null replacing "" is a change, as is any
                // difference in case.
                if (string.Equals(this.codigoCredPresOper, value, StringComparison.Ordinal))
                    return;
                this.codigoCredPresOper = value;
                this.ln(IbsCbsBO.jr.CodigoCredPresOper);
            }
        }

        /// <summary>Valor da base de cálculo do crédito presumido da operação.</summary>
        public System.Nullable<decimal> ValorBcCredPresOper
        {
            get
            {
                return this.valorBcCredPresOper;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorBcCredPresOper, value))
                    return;
                this.valorBcCredPresOper = value;
                this.ln(IbsCbsBO.jr.ValorBcCredPresOper);
            }
        }

        /// <summary>Percentual do IBS do crédito presumido da operação.</summary>
        public System.Nullable<decimal> PercCredPresIbs
        {
            get
            {
                return this.percCredPresIbs;
            }
            set
            {
                // A percentage of 0m over null is stored and calls ln, while a repeated 0m does
                // not.
                if (System.Nullable.Equals<decimal>(this.percCredPresIbs, value))
                    return;
                this.percCredPresIbs = value;
                this.ln(IbsCbsBO.jr.PercCredPresIbs);
            }
        }

        /// <summary>Valor do IBS do crédito presumido da operação.</summary>
        public System.Nullable<decimal> ValorCredPresIbs
        {
            get
            {
                return this.valorCredPresIbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorCredPresIbs, value))
                    return;
                this.valorCredPresIbs = value;
                this.ln(IbsCbsBO.jr.ValorCredPresIbs);
            }
        }

        /// <summary>Valor do IBS do crédito presumido da operação em condição suspensiva.</summary>
        public System.Nullable<decimal> ValorCredPresCondSusIbs
        {
            get
            {
                return this.valorCredPresCondSusIbs;
            }
            set
            {
                // The suspensive-condition value changes independently of ValorCredPresIbs.
                if (System.Nullable.Equals<decimal>(this.valorCredPresCondSusIbs, value))
                    return;
                this.valorCredPresCondSusIbs = value;
                this.ln(IbsCbsBO.jr.ValorCredPresCondSusIbs);
            }
        }

        /// <summary>Percentual da CBS do crédito presumido da operação.</summary>
        public System.Nullable<decimal> PercCredPresCbs
        {
            get
            {
                return this.percCredPresCbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.percCredPresCbs, value))
                    return;
                this.percCredPresCbs = value;
                this.ln(IbsCbsBO.jr.PercCredPresCbs);
            }
        }

        /// <summary>Valor da CBS do crédito presumido da operação.</summary>
        public System.Nullable<decimal> ValorCredPresCbs
        {
            get
            {
                return this.valorCredPresCbs;
            }
            set
            {
                // With 12.50m stored, assigning 12.5m returns here, and the field keeps 12.50m.
                if (System.Nullable.Equals<decimal>(this.valorCredPresCbs, value))
                    return;
                this.valorCredPresCbs = value;
                this.ln(IbsCbsBO.jr.ValorCredPresCbs);
            }
        }

        /// <summary>Valor da CBS do crédito presumido da operação em condição suspensiva.</summary>
        public System.Nullable<decimal> ValorCredPresCondSusCbs
        {
            get
            {
                return this.valorCredPresCondSusCbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorCredPresCondSusCbs, value))
                    return;
                this.valorCredPresCondSusCbs = value;
                this.ln(IbsCbsBO.jr.ValorCredPresCondSusCbs);
            }
        }

        /// <summary>Quantidade tributada monofásica.</summary>
        public System.Nullable<decimal> QBcMonofasia
        {
            get
            {
                return this.qBcMonofasia;
            }
            set
            {
                // The monophasic quantity uses the same null-aware decimal check. Null and 0m are
                // different values here.
                if (System.Nullable.Equals<decimal>(this.qBcMonofasia, value))
                    return;
                this.qBcMonofasia = value;
                this.ln(IbsCbsBO.jr.QBcMonofasia);
            }
        }

        /// <summary>Alíquota do IBS monofásico.</summary>
        public System.Nullable<decimal> AliquotaAdRemIbs
        {
            get
            {
                return this.aliquotaAdRemIbs;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.aliquotaAdRemIbs, value))
                    return;
                this.aliquotaAdRemIbs = value;
                this.ln(IbsCbsBO.jr.AliquotaAdRemIbs);
            }
        }

        /// <summary>Alíquota da CBS monofásica.</summary>
        public System.Nullable<decimal> AliquotaAdRemCbs
        {
            get
            {
                return this.aliquotaAdRemCbs;
            }
            set
            {
                // The ad rem CBS rate is stored as given, with no range check in this class.
                if (System.Nullable.Equals<decimal>(this.aliquotaAdRemCbs, value))
                    return;
                this.aliquotaAdRemCbs = value;
                this.ln(IbsCbsBO.jr.AliquotaAdRemCbs);
            }
        }

        /// <summary>Valor do IBS monofásico.</summary>
        public System.Nullable<decimal> ValorIbsMonofasico
        {
            get
            {
                return this.valorIbsMonofasico;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorIbsMonofasico, value))
                    return;
                this.valorIbsMonofasico = value;
                this.ln(IbsCbsBO.jr.ValorIbsMonofasico);
            }
        }

        /// <summary>Valor da CBS monofásica.</summary>
        public System.Nullable<decimal> ValorCbsMonofasica
        {
            get
            {
                return this.valorCbsMonofasica;
            }
            set
            {
                // A cleared value, null over a number, is a change and calls ln.
                if (System.Nullable.Equals<decimal>(this.valorCbsMonofasica, value))
                    return;
                this.valorCbsMonofasica = value;
                this.ln(IbsCbsBO.jr.ValorCbsMonofasica);
            }
        }

        /// <summary>Quantidade tributada monofásica sujeita a retenção.</summary>
        public System.Nullable<decimal> QBcMonofasiaRetencao
        {
            get
            {
                return this.qBcMonofasiaRetencao;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.qBcMonofasiaRetencao, value))
                    return;
                this.qBcMonofasiaRetencao = value;
                this.ln(IbsCbsBO.jr.QBcMonofasiaRetencao);
            }
        }

        /// <summary>Alíquota ad rem IBS monofásico com retenção.</summary>
        public System.Nullable<decimal> AliquotaAdRemIbsRetencao
        {
            get
            {
                return this.aliquotaAdRemIbsRetencao;
            }
            set
            {
                // The retention rate is compared by numeric value only, so 1m and 1.0000m are the
                // same.
                if (System.Nullable.Equals<decimal>(this.aliquotaAdRemIbsRetencao, value))
                    return;
                this.aliquotaAdRemIbsRetencao = value;
                this.ln(IbsCbsBO.jr.AliquotaAdRemIbsRetencao);
            }
        }

        /// <summary>Valor IBS monofásico com retenção.</summary>
        public System.Nullable<decimal> ValorIbsMonofasicoRetencao
        {
            get
            {
                return this.valorIbsMonofasicoRetencao;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorIbsMonofasicoRetencao, value))
                    return;
                this.valorIbsMonofasicoRetencao = value;
                this.ln(IbsCbsBO.jr.ValorIbsMonofasicoRetencao);
            }
        }

        /// <summary>Alíquota ad rem CBS monofásica com retenção.</summary>
        public System.Nullable<decimal> AliquotaAdRemCbsRetencao
        {
            get
            {
                return this.aliquotaAdRemCbsRetencao;
            }
            set
            {
                // Same guard as the other retention fields. Only a change of value or of nullness
                // is stored.
                if (System.Nullable.Equals<decimal>(this.aliquotaAdRemCbsRetencao, value))
                    return;
                this.aliquotaAdRemCbsRetencao = value;
                this.ln(IbsCbsBO.jr.AliquotaAdRemCbsRetencao);
            }
        }

        /// <summary>Valor CBS monofásica com retenção.</summary>
        public System.Nullable<decimal> ValorCbsMonofasicaRetencao
        {
            get
            {
                return this.valorCbsMonofasicaRetencao;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorCbsMonofasicaRetencao, value))
                    return;
                this.valorCbsMonofasicaRetencao = value;
                this.ln(IbsCbsBO.jr.ValorCbsMonofasicaRetencao);
            }
        }

        /// <summary>Quantidade tributada monofásica retida anteriormente.</summary>
        public System.Nullable<decimal> QBcMonofasiaRetida
        {
            get
            {
                return this.qBcMonofasiaRetida;
            }
            set
            {
                // The previously retained quantity: with null stored, assigning null returns at
                // once.
                if (System.Nullable.Equals<decimal>(this.qBcMonofasiaRetida, value))
                    return;
                this.qBcMonofasiaRetida = value;
                this.ln(IbsCbsBO.jr.QBcMonofasiaRetida);
            }
        }

        /// <summary>Alíquota ad rem IBS monofásico retido.</summary>
        public System.Nullable<decimal> AliquotaAdRemIbsRetida
        {
            get
            {
                return this.aliquotaAdRemIbsRetida;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.aliquotaAdRemIbsRetida, value))
                    return;
                this.aliquotaAdRemIbsRetida = value;
                this.ln(IbsCbsBO.jr.AliquotaAdRemIbsRetida);
            }
        }

        /// <summary>Valor IBS monofásico retido.</summary>
        public System.Nullable<decimal> ValorIbsMonofasicoRetido
        {
            get
            {
                return this.valorIbsMonofasicoRetido;
            }
            set
            {
                // Stored only when it differs numerically, or in nullness, from the current value.
                if (System.Nullable.Equals<decimal>(this.valorIbsMonofasicoRetido, value))
                    return;
                this.valorIbsMonofasicoRetido = value;
                this.ln(IbsCbsBO.jr.ValorIbsMonofasicoRetido);
            }
        }

        /// <summary>Alíquota CBS monofásico retido.</summary>
        public System.Nullable<decimal> AliquotaAdRemCbsRetida
        {
            get
            {
                return this.aliquotaAdRemCbsRetida;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.aliquotaAdRemCbsRetida, value))
                    return;
                this.aliquotaAdRemCbsRetida = value;
                this.ln(IbsCbsBO.jr.AliquotaAdRemCbsRetida);
            }
        }

        /// <summary>Valor CBS monofásico retido.</summary>
        public System.Nullable<decimal> ValorCbsMonofasicaRetida
        {
            get
            {
                return this.valorCbsMonofasicaRetida;
            }
            set
            {
                // The last of the retained group follows the same compare-then-store rule as the
                // four before it.
                if (System.Nullable.Equals<decimal>(this.valorCbsMonofasicaRetida, value))
                    return;
                this.valorCbsMonofasicaRetida = value;
                this.ln(IbsCbsBO.jr.ValorCbsMonofasicaRetida);
            }
        }

        /// <summary>Percentual de diferimento do IBS monofásico.</summary>
        public System.Nullable<decimal> PercDiferimentoIbsMonofasia
        {
            get
            {
                return this.percDiferimentoIbsMonofasia;
            }
            set
            {
                // The deferral percentage is stored as given. Nothing here derives
                // ValorIbsMonofasicoDiferido from it.
                if (System.Nullable.Equals<decimal>(this.percDiferimentoIbsMonofasia, value))
                    return;
                this.percDiferimentoIbsMonofasia = value;
                this.ln(IbsCbsBO.jr.PercDiferimentoIbsMonofasia);
            }
        }

        /// <summary>Valor do IBS monofásico diferido.</summary>
        public System.Nullable<decimal> ValorIbsMonofasicoDiferido
        {
            get
            {
                return this.valorIbsMonofasicoDiferido;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorIbsMonofasicoDiferido, value))
                    return;
                this.valorIbsMonofasicoDiferido = value;
                this.ln(IbsCbsBO.jr.ValorIbsMonofasicoDiferido);
            }
        }

        /// <summary>Percentual de diferimento da CBS monofásica.</summary>
        public System.Nullable<decimal> PercDiferimentoCbsMonofasia
        {
            get
            {
                return this.percDiferimentoCbsMonofasia;
            }
            set
            {
                // 0m and 0.0m are equal here, while 0m and null are not.
                if (System.Nullable.Equals<decimal>(this.percDiferimentoCbsMonofasia, value))
                    return;
                this.percDiferimentoCbsMonofasia = value;
                this.ln(IbsCbsBO.jr.PercDiferimentoCbsMonofasia);
            }
        }

        /// <summary>Valor da CBS monofásica diferida.</summary>
        public System.Nullable<decimal> ValorCbsMonofasicaDiferida
        {
            get
            {
                return this.valorCbsMonofasicaDiferida;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorCbsMonofasicaDiferida, value))
                    return;
                this.valorCbsMonofasicaDiferida = value;
                this.ln(IbsCbsBO.jr.ValorCbsMonofasicaDiferida);
            }
        }

        /// <summary>Valor total do IBS monofásico do item.</summary>
        public System.Nullable<decimal> ValorTotalIbsMonofasicoItem
        {
            get
            {
                return this.valorTotalIbsMonofasicoItem;
            }
            set
            {
                // The item total is independent of the grouped monophasic values above. Changing
                // them does not change it.
                if (System.Nullable.Equals<decimal>(this.valorTotalIbsMonofasicoItem, value))
                    return;
                this.valorTotalIbsMonofasicoItem = value;
                this.ln(IbsCbsBO.jr.ValorTotalIbsMonofasicoItem);
            }
        }

        /// <summary>Valor total da CBS monofásica do item.</summary>
        public System.Nullable<decimal> ValorTotalCbsMonofasicaItem
        {
            get
            {
                return this.valorTotalCbsMonofasicaItem;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorTotalCbsMonofasicaItem, value))
                    return;
                this.valorTotalCbsMonofasicaItem = value;
                this.ln(IbsCbsBO.jr.ValorTotalCbsMonofasicaItem);
            }
        }

        /// <summary>Valor do IBS transferido.</summary>
        public System.Nullable<decimal> ValorIbsTransferido
        {
            get
            {
                return this.valorIbsTransferido;
            }
            set
            {
                // Transferred amount: a change from null to any number, including 0m, calls ln.
                if (System.Nullable.Equals<decimal>(this.valorIbsTransferido, value))
                    return;
                this.valorIbsTransferido = value;
                this.ln(IbsCbsBO.jr.ValorIbsTransferido);
            }
        }

        /// <summary>Valor da CBS transferida.</summary>
        public System.Nullable<decimal> ValorCbsTransferido
        {
            get
            {
                return this.valorCbsTransferido;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorCbsTransferido, value))
                    return;
                this.valorCbsTransferido = value;
                this.ln(IbsCbsBO.jr.ValorCbsTransferido);
            }
        }

        /// <summary>Competência de apuração do crédito presumido IBS ZFM.</summary>
        public string CompetApurCredPresIbsZfm
        {
            get
            {
                return this.competApurCredPresIbsZfm;
            }
            set
            {
                // The period is a string compared ordinally. Any character difference, or null
                // against "", counts as a change.
                if (string.Equals(this.competApurCredPresIbsZfm, value, StringComparison.Ordinal))
                    return;
                this.competApurCredPresIbsZfm = value;
                this.ln(IbsCbsBO.jr.CompetApurCredPresIbsZfm);
            }
        }

        /// <summary>Tipo do crédito presumido IBS ZFM.</summary>
        public string TipoCredPresIbsZfm
        {
            get
            {
                return this.tipoCredPresIbsZfm;
            }
            set
            {
                // The credit type is also compared ordinally and case-sensitively.
                if (string.Equals(this.tipoCredPresIbsZfm, value, StringComparison.Ordinal))
                    return;
                this.tipoCredPresIbsZfm = value;
                this.ln(IbsCbsBO.jr.TipoCredPresIbsZfm);
            }
        }

        /// <summary>Valor do crédito presumido IBS ZFM.</summary>
        public System.Nullable<decimal> ValorCredPresIbsZfm
        {
            get
            {
                return this.valorCredPresIbsZfm;
            }
            set
            {
                // The ZFM credit value uses the null-aware decimal check, like the other monetary
                // fields.
                if (System.Nullable.Equals<decimal>(this.valorCredPresIbsZfm, value))
                    return;
                this.valorCredPresIbsZfm = value;
                this.ln(IbsCbsBO.jr.ValorCredPresIbsZfm);
            }
        }

        /// <summary>Identificador da situação tributária regular IBS/CBS.</summary>
        public System.Nullable<int> IdCstRegularIbsCbs
        {
            get
            {
                return this.idCstRegularIbsCbs;
            }
            set
            {
                // The regular CST id: null to 3 and 3 to null both call ln, while 3 to 3 does not.
                if (System.Nullable.Equals<int>(this.idCstRegularIbsCbs, value))
                    return;
                this.idCstRegularIbsCbs = value;
                this.ln(IbsCbsBO.jr.IdCstRegularIbsCbs);
            }
        }

        /// <summary>Identificador da classe tributária regular IBS/CBS.</summary>
        public System.Nullable<int> IdClassTribRegularIbsCbs
        {
            get
            {
                return this.idClassTribRegularIbsCbs;
            }
            set
            {
                // The regular class id follows the same int? rule as IdCstRegularIbsCbs.
                if (System.Nullable.Equals<int>(this.idClassTribRegularIbsCbs, value))
                    return;
                this.idClassTribRegularIbsCbs = value;
                this.ln(IbsCbsBO.jr.IdClassTribRegularIbsCbs);
            }
        }

        /// <summary>Alíquota regular do IBS da UF.</summary>
        public System.Nullable<decimal> AliquotaRegularIbsUf
        {
            get
            {
                return this.aliquotaRegularIbsUf;
            }
            set
            {
                // The regular UF rate is held apart from AliquotaIbsUf. Neither setter touches the
                // other field.
                if (System.Nullable.Equals<decimal>(this.aliquotaRegularIbsUf, value))
                    return;
                this.aliquotaRegularIbsUf = value;
                this.ln(IbsCbsBO.jr.AliquotaRegularIbsUf);
            }
        }

        /// <summary>Valor regular do IBS da UF.</summary>
        public System.Nullable<decimal> ValorRegularIbsUf
        {
            get
            {
                return this.valorRegularIbsUf;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorRegularIbsUf, value))
                    return;
                this.valorRegularIbsUf = value;
                this.ln(IbsCbsBO.jr.ValorRegularIbsUf);
            }
        }

        /// <summary>Alíquota regular do IBS do município.</summary>
        public System.Nullable<decimal> AliquotaRegularIbsMunicipio
        {
            get
            {
                return this.aliquotaRegularIbsMunicipio;
            }
            set
            {
                // With 2.5m stored, assigning 2.50m returns and the field keeps 2.5m.
                if (System.Nullable.Equals<decimal>(this.aliquotaRegularIbsMunicipio, value))
                    return;
                this.aliquotaRegularIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.AliquotaRegularIbsMunicipio);
            }
        }

        /// <summary>Valor regular do IBS do município.</summary>
        public System.Nullable<decimal> ValorRegularIbsMunicipio
        {
            get
            {
                return this.valorRegularIbsMunicipio;
            }
            set
            {
                if (System.Nullable.Equals<decimal>(this.valorRegularIbsMunicipio, value))
                    return;
                this.valorRegularIbsMunicipio = value;
                this.ln(IbsCbsBO.jr.ValorRegularIbsMunicipio);
            }
        }

        /// <summary>Alíquota regular da CBS.</summary>
        public System.Nullable<decimal> AliquotaRegularCbs
        {
            get
            {
                return this.aliquotaRegularCbs;
            }
            set
            {
                // The regular CBS rate is stored only when it differs from the current value.
                if (System.Nullable.Equals<decimal>(this.aliquotaRegularCbs, value))
                    return;
                this.aliquotaRegularCbs = value;
                this.ln(IbsCbsBO.jr.AliquotaRegularCbs);
            }
        }

        /// <summary>Valor da CBS regular.</summary>
        public System.Nullable<decimal> ValorRegularCbs
        {
            get
            {
                return this.valorRegularCbs;
            }
            set
            {
                // The last property uses the same compare, store, then ln order as every other
                // setter in this class.
                if (System.Nullable.Equals<decimal>(this.valorRegularCbs, value))
                    return;
                this.valorRegularCbs = value;
                this.ln(IbsCbsBO.jr.ValorRegularCbs);
            }
        }

        /// <summary>
        /// Atualiza a partir de um DTO IbsCbsDTO.
        /// </summary>
        public void Atualiza(IbsCbsDTO ibsCbsDTO)
        {
            // The parameter is dereferenced first here. A null argument throws
            // NullReferenceException before any property has changed. Every assignment below goes
            // through its setter, so ln can run many times during one call, once for each value
            // that actually differs, in this order.
            this.Origem = ibsCbsDTO.Origem;
            // Copied as a plain value, so a DTO carrying IdOrigem 0 replaces an Id written earlier
            // by OrigemChanged.
            this.IdOrigem = ibsCbsDTO.IdOrigem;

            // The null-conditional read gives null when SituacaoTributaria is null. An absent
            // object therefore clears IdCstIBSCBS instead of keeping the previous id.
            this.IdCstIBSCBS = ibsCbsDTO.SituacaoTributaria?.Id;
            this.IdClassTribIBSCBS = ibsCbsDTO.ClasseTributaria?.Id;

            // Each read stops at its first null link. With IbsCbsRegimeGeral null, every property
            // fed from it becomes null, including the UF, municipality, CBS and regular-taxation
            // ones.
            this.ValorBcIbsCbs = ibsCbsDTO.IbsCbsRegimeGeral?.ValorBcIbsCbs;
            this.AliquotaIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDaUF?.Aliquota;
            // When IbsDaUF is present but Diferido is null, AliquotaIbsUf keeps the DTO value
            // while both deferral properties become null.
            this.PercDiferimentoIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDaUF?.Diferido?.PercDiferimento;
            this.ValorDiferimentoIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDaUF?.Diferido?.ValorDiferimento;
            this.ValorDevolucaoTributoIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDaUF?.ValorDevolucaoTributo;
            // ReducaoDeAliquota is optional inside IbsDaUF. Its absence nulls only the reduction
            // percentage and the effective rate.
            this.PercReducaoAliquotaIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDaUF?.ReducaoDeAliquota?.PercReducaoAliquota;
            this.AliquotaEfetivaIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDaUF?.ReducaoDeAliquota?.AliquotaEfetiva;
            this.ValorIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDaUF?.ValorTributo;

            // The municipality group is read separately from IbsDaUF, so one can be null while the
            // other is filled.
            this.AliquotaIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDoMunicipio?.Aliquota;
            this.PercDiferimentoIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDoMunicipio?.Diferido?.PercDiferimento;
            this.ValorDiferimentoIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDoMunicipio?.Diferido?.ValorDiferimento;
            this.ValorDevolucaoTributoIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDoMunicipio?.ValorDevolucaoTributo;
            this.PercReducaoAliquotaIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDoMunicipio?.ReducaoDeAliquota?.PercReducaoAliquota;
            this.AliquotaEfetivaIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDoMunicipio?.ReducaoDeAliquota?.AliquotaEfetiva;
            this.ValorIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.IbsDoMunicipio?.ValorTributo;

            // ValorIbs is taken as given from the DTO, not computed from the UF and municipality
            // values just set.
            this.ValorIbs = ibsCbsDTO.IbsCbsRegimeGeral?.ValorIbs;

            // The CBS chain has the same layout as the two IBS chains above.
            this.AliquotaCbs = ibsCbsDTO.IbsCbsRegimeGeral?.Cbs?.Aliquota;
            this.PercDiferimentoCbs = ibsCbsDTO.IbsCbsRegimeGeral?.Cbs?.Diferido?.PercDiferimento;
            this.ValorDiferimentoCbs = ibsCbsDTO.IbsCbsRegimeGeral?.Cbs?.Diferido?.ValorDiferimento;
            this.ValorDevolucaoTributoCbs = ibsCbsDTO.IbsCbsRegimeGeral?.Cbs?.ValorDevolucaoTributo;
            this.PercReducaoAliquotaCbs = ibsCbsDTO.IbsCbsRegimeGeral?.Cbs?.ReducaoDeAliquota?.PercReducaoAliquota;
            this.AliquotaEfetivaCbs = ibsCbsDTO.IbsCbsRegimeGeral?.Cbs?.ReducaoDeAliquota?.AliquotaEfetiva;
            this.ValorCbs = ibsCbsDTO.IbsCbsRegimeGeral?.Cbs?.ValorTributo;

            // A null CreditoPresumidoOperacao clears the code and all seven credit values that
            // follow. The code goes through the ordinal string setter.
            this.CodigoCredPresOper = ibsCbsDTO.CreditoPresumidoOperacao?.Codigo;
            this.ValorBcCredPresOper = ibsCbsDTO.CreditoPresumidoOperacao?.ValorBaseDeCalculo;
            // The IBS and CBS credit subgroups are read independently. CreditoPresumidoIbs null
            // with CreditoPresumidoCbs present nulls only the three IBS credit properties.
            this.PercCredPresIbs = ibsCbsDTO.CreditoPresumidoOperacao?.CreditoPresumidoIbs?.PercentagemCredito;
            this.ValorCredPresIbs = ibsCbsDTO.CreditoPresumidoOperacao?.CreditoPresumidoIbs?.ValorCredito;
            this.ValorCredPresCondSusIbs = ibsCbsDTO.CreditoPresumidoOperacao?.CreditoPresumidoIbs?.ValorCreditoCondicaoSuspensiva;
            this.PercCredPresCbs = ibsCbsDTO.CreditoPresumidoOperacao?.CreditoPresumidoCbs?.PercentagemCredito;
            this.ValorCredPresCbs = ibsCbsDTO.CreditoPresumidoOperacao?.CreditoPresumidoCbs?.ValorCredito;
            this.ValorCredPresCondSusCbs = ibsCbsDTO.CreditoPresumidoOperacao?.CreditoPresumidoCbs?.ValorCreditoCondicaoSuspensiva;

            // IBS/CBS Monofásico
            this.QBcMonofasia = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.QuantidadeTributada;
            // The standard monophasic group: its rates feed the AdRem properties, and its values
            // feed ValorIbsMonofasico and ValorCbsMonofasica.
            this.AliquotaAdRemIbs = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.AliquotaIbs;
            this.AliquotaAdRemCbs = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.AliquotaCbs;
            this.ValorIbsMonofasico = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.ValorIbs;
            this.ValorCbsMonofasica = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.ValorCbs;

            // The retention group is read from its own subgroup. Its absence clears just these
            // five properties.
            this.QBcMonofasiaRetencao = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.QuantidadeTributada;
            this.AliquotaAdRemIbsRetencao = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.AliquotaIbs;
            this.ValorIbsMonofasicoRetencao = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.ValorIbs;
            this.AliquotaAdRemCbsRetencao = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.AliquotaCbs;
            this.ValorCbsMonofasicaRetencao = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.ValorCbs;

            // The previously retained group maps the same five members as the retention group,
            // into the Retida properties.
            this.QBcMonofasiaRetida = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.QuantidadeTributada;
            this.AliquotaAdRemIbsRetida = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.AliquotaIbs;
            this.ValorIbsMonofasicoRetido = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.ValorIbs;
            this.AliquotaAdRemCbsRetida = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.AliquotaCbs;
            this.ValorCbsMonofasicaRetida = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.ValorCbs;

            // Both percentages in this block are filled from the subgroup's AliquotaIbs and
            // AliquotaCbs members, and the two values from ValorIbs and ValorCbs.
            this.PercDiferimentoIbsMonofasia = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.AliquotaIbs;
            this.ValorIbsMonofasicoDiferido = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.ValorIbs;
            this.PercDiferimentoCbsMonofasia = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.AliquotaCbs;
            this.ValorCbsMonofasicaDiferida = ibsCbsDTO.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.ValorCbs;

            // The totals sit directly on IbsCbsMonofasico, so they are copied even when all four
            // subgroups above are null.
            this.ValorTotalIbsMonofasicoItem = ibsCbsDTO.IbsCbsMonofasico?.TotalIbsMonofasico;
            this.ValorTotalCbsMonofasicaItem = ibsCbsDTO.IbsCbsMonofasico?.TotalCbsMonofasico;

            // Valores transferidos
            this.ValorIbsTransferido = ibsCbsDTO.TransferenciaDeCredito?.ValorIbs;
            // A null TransferenciaDeCredito clears both transferred values.
            this.ValorCbsTransferido = ibsCbsDTO.TransferenciaDeCredito?.ValorCbs;

            // Crédito presumido IBS ZFM
            this.CompetApurCredPresIbsZfm = ibsCbsDTO.CreditoPresumidoIbsZfm?.CompetenciaApuracao;
            // The ZFM type and period are strings and pass through the ordinal setters, while the
            // value uses the decimal one.
            this.TipoCredPresIbsZfm = ibsCbsDTO.CreditoPresumidoIbsZfm?.Tipo;
            this.ValorCredPresIbsZfm = ibsCbsDTO.CreditoPresumidoIbsZfm?.Valor;

            // Tributação regular
            this.IdCstRegularIbsCbs = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.IdSituacaoTributaria;
            // The regular ids are read as plain id members of TributacaoRegular, not through a
            // nested object's Id as the main CST and class are.
            this.IdClassTribRegularIbsCbs = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.IdClasseTributaria;
            this.AliquotaRegularIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.AliquotaIbsUf;
            this.ValorRegularIbsUf = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.ValorIbsUf;
            this.AliquotaRegularIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.AliquotaIbsMunicipio;
            this.ValorRegularIbsMunicipio = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.ValorIbsMunicipio;
            this.AliquotaRegularCbs = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.AliquotaCbs;
            // The last assignment: after the call, every non-IS property reflects the DTO, with
            // null wherever its path was broken.
            this.ValorRegularCbs = ibsCbsDTO.IbsCbsRegimeGeral?.TributacaoRegular?.ValorCbs;
        }

        /// <summary>
        /// Handler para o evento PropertyChanged do BO pai.
        /// Atualiza a propriedade IdOrigem deste BO quando o 'Id' do pai mudar.
        /// Usa reflexão para não criar dependência de tipos específicos.
        /// </summary>
        public void OrigemChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an exact, case-sensitive "Id" passes. A null PropertyName or any other name
            // returns here. A null e throws at this line, outside the try.
            if (e.PropertyName != "Id")
                return;

            // The catch-all covers everything in this block, including any exception thrown by ln
            // through the IdOrigem setter, and IdOrigem is left as it was when the read fails.
            try
            {
                // GetProperty returns null when sender has no public Id. The unbox throws when Id
                // is null or is not an int, for example a long. Each of these ends in the catch. A
                // boxed int? holding a value unboxes as int. With a parent Id of 42, IdOrigem
                // becomes 42 and ln runs unless it already held 42.
                this.IdOrigem = (int)sender.GetType().GetProperty("Id").GetValue(sender, null);
            }
            catch
            {
                // tipo inesperado — ignora
            }
        }
    }
}
