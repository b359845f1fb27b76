/*
 * Gives each line item of an outgoing invoice a set of change-aware properties. Every setter
 * compares the incoming value with its backing field and returns early on a match; otherwise it
 * stores the value and calls NotifyPropertyChanged with that property's REF key, so listeners hear
 * only real changes. Quantidade is the one setter that raises two keys, REFPesoEmKg and then
 * REFQuantidade. All properties carry XmlIgnore, so XmlSerializer leaves them out of this type's
 * XML. No setter reads or updates another property's field, so the order in which callers set them
 * does not matter.
 */
using System;
using System.Xml.Serialization;
using System.Data.Linq.Mapping;
using Infra;
using System.Data.Linq;
using Domain.ContabilidadeGerencial;

namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        public partial class Item : BasicBO
        {
            /// <summary>
            /// XmlIgnore makes XmlSerializer skip this property on both write and read, so a
            /// serialized Item carries no IdRomaneio and deserializing leaves the field at its
            /// default of null.
            /// </summary>
            [XmlIgnore]
            public int? IdRomaneio
            {
                get { return idRomaneio; }
                set
                {
                    // Lifted equality on int? treats null == null as true and null against any
                    // number as false. Clearing from 5 to null stores and notifies once; clearing
                    // again returns here without raising anything.
                    if (idRomaneio == value) return;
                    idRomaneio = value;
                    // Notification comes after the assignment, so a handler that reads IdRomaneio
                    // during the event already sees the new value.
                    NotifyPropertyChanged(REFIdRomaneio);
                }
            }

            [XmlIgnore]
            public int? CfopSaida
            {
                get { return cfopSaida; }
                set
                {
                    // Same nullable guard as IdRomaneio: a change from 5102 to null, or from null
                    // to 5102, is a real change and raises REFCfopSaida.
                    if (cfopSaida == value) return;
                    cfopSaida = value;
                    NotifyPropertyChanged(REFCfopSaida);
                }
            }

            [XmlIgnore]
            public string Especificacoes
            {
                get { return especificacoes; }
                set
                {
                    // String == compares contents ordinally and is null-safe, so null and "" count
                    // as different: going from null to "" stores "" and notifies.
                    if (especificacoes == value) return;
                    especificacoes = value;
                    NotifyPropertyChanged(REFEspecificacoes);
                }
            }

            [XmlIgnore]
            public string InformacoesAdicionais
            {
                get { return informacoesAdicionais; }
                set
                {
                    // Comparison is case-sensitive and does not trim, so changing "abc" to "ABC"
                    // or to "abc " each counts as a change and raises REFInformacoesAdicionais.
                    if (informacoesAdicionais == value) return;
                    informacoesAdicionais = value;
                    NotifyPropertyChanged(REFInformacoesAdicionais);
                }
            }

            [XmlIgnore]
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    // Decimal equality ignores scale, so 2.0m and 2.00m are equal. Setting 2.00m
                    // over a stored 2.0m returns here and keeps the old scale, which can matter if
                    // the value is later formatted with ToString().
                    if (quantidade == value) return;
                    quantidade = value;
                    // REFPesoEmKg is raised even though this setter stores only quantidade, so
                    // anything listening for that key refreshes when the quantity changes.
                    // Dropping this line would leave those listeners unaware of the change. The
                    // order is fixed: REFPesoEmKg first, then REFQuantidade.
                    NotifyPropertyChanged(REFPesoEmKg);
                    NotifyPropertyChanged(REFQuantidade);
                }
            }

            [XmlIgnore]
            public decimal ValorUnitario
            {
                get { return valorUnitario; }
                set
                {
                    // No range check: zero and negative unit values are stored as given.
                    if (valorUnitario == value) return;
                    valorUnitario = value;
                    // Only REFValorUnitario is raised. valorTotal is not recalculated here, so
                    // code that changes the unit value must also set ValorTotal itself.
                    NotifyPropertyChanged(REFValorUnitario);
                }
            }

            [XmlIgnore]
            public decimal ValorTotal
            {
                get { return valorTotal; }
                set
                {
                    // ValorTotal is stored exactly as passed in, not derived. With Quantidade 3
                    // and ValorUnitario 10.00, the field keeps whatever was last assigned, not
                    // 30.00, until a caller sets 30.00 explicitly.
                    if (valorTotal == value) return;
                    valorTotal = value;
                    NotifyPropertyChanged(REFValorTotal);
                }
            }

            [XmlIgnore]
            public decimal ValorDesconto
            {
                get { return valorDesconto; }
                set
                {
                    // The discount is stored without being checked against ValorTotal, so a
                    // discount larger than the total, or a negative one, is accepted.
                    if (valorDesconto == value) return;
                    valorDesconto = value;
                    NotifyPropertyChanged(REFValorDesconto);
                }
            }

            [XmlIgnore]
            public decimal ValorIcms
            {
                get { return valorIcms; }
                set
                {
                    // ValorIcms is independent of ValorBcIcms and AliquotaIcms here: changing
                    // either of those does not touch this field.
                    if (valorIcms == value) return;
                    valorIcms = value;
                    NotifyPropertyChanged(REFValorIcms);
                }
            }

            [XmlIgnore]
            public decimal ValorIcmsSt
            {
                get { return valorIcmsSt; }
                set
                {
                    // Same value guard as the other decimals; setting 0 over a default 0 raises
                    // nothing.
                    if (valorIcmsSt == value) return;
                    valorIcmsSt = value;
                    NotifyPropertyChanged(REFValorIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorIcmsUfDestino
            {
                get { return valorIcmsUfDestino; }
                set
                {
                    // Stored as given; AliquotaIcmsUfDestino and ValorBcIcmsUfDestino have their
                    // own setters and do not feed this one.
                    if (valorIcmsUfDestino == value) return;
                    valorIcmsUfDestino = value;
                    NotifyPropertyChanged(REFValorIcmsUfDestino);
                }
            }

            [XmlIgnore]
            public decimal ValorIcmsDesonerado
            {
                get { return valorIcmsDesonerado; }
                set
                {
                    // Changing ValorIcmsDesonerado does not adjust ValorLiquido or ValorTotal;
                    // each total is set separately.
                    if (valorIcmsDesonerado == value) return;
                    valorIcmsDesonerado = value;
                    NotifyPropertyChanged(REFValorIcmsDesonerado);
                }
            }

            [XmlIgnore]
            public decimal ValorIpi
            {
                get { return valorIpi; }
                set
                {
                    // Setting AliquotaIpi does not refresh this value, so the two must be kept
                    // consistent by whoever assigns them.
                    if (valorIpi == value) return;
                    valorIpi = value;
                    NotifyPropertyChanged(REFValorIpi);
                }
            }

            [XmlIgnore]
            public decimal ValorPis
            {
                get { return valorPis; }
                set
                {
                    // Stored as given; no link to ValorBcPis × AliquotaPis within this setter.
                    if (valorPis == value) return;
                    valorPis = value;
                    NotifyPropertyChanged(REFValorPis);
                }
            }

            [XmlIgnore]
            public decimal ValorPisSt
            {
                get { return valorPisSt; }
                set
                {
                    // Separate from ValorPis: setting one never changes or notifies the other.
                    if (valorPisSt == value) return;
                    valorPisSt = value;
                    NotifyPropertyChanged(REFValorPisSt);
                }
            }

            [XmlIgnore]
            public decimal ValorCofins
            {
                get { return valorCofins; }
                set
                {
                    // Stored as given; any decimal, including negatives, passes the guard.
                    if (valorCofins == value) return;
                    valorCofins = value;
                    NotifyPropertyChanged(REFValorCofins);
                }
            }

            [XmlIgnore]
            public decimal ValorCofinsSt
            {
                get { return valorCofinsSt; }
                set
                {
                    // Only REFValorCofinsSt is raised; ValorCofins and ValorLiquido listeners are
                    // not notified.
                    if (valorCofinsSt == value) return;
                    valorCofinsSt = value;
                    NotifyPropertyChanged(REFValorCofinsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorFrete
            {
                get { return valorFrete; }
                set
                {
                    // Freight is stored per item as given; nothing here apportions it across items
                    // or adds it to ValorLiquido.
                    if (valorFrete == value) return;
                    valorFrete = value;
                    NotifyPropertyChanged(REFValorFrete);
                }
            }

            [XmlIgnore]
            public decimal ValorSeguro
            {
                get { return valorSeguro; }
                set
                {
                    // Stored as given, with the same scale-insensitive equality as the other
                    // decimal setters.
                    if (valorSeguro == value) return;
                    valorSeguro = value;
                    NotifyPropertyChanged(REFValorSeguro);
                }
            }

            [XmlIgnore]
            public decimal ValorOutrasDespesas
            {
                get { return valorOutrasDespesas; }
                set
                {
                    // Stored as given; no effect on any other total.
                    if (valorOutrasDespesas == value) return;
                    valorOutrasDespesas = value;
                    NotifyPropertyChanged(REFValorOutrasDespesas);
                }
            }

            [XmlIgnore]
            public decimal ValorAcrescimosEDescontos
            {
                get { return valorAcrescimosEDescontos; }
                set
                {
                    // A single signed field; the setter does not split increases from decreases,
                    // so both positive and negative values are accepted.
                    if (valorAcrescimosEDescontos == value) return;
                    valorAcrescimosEDescontos = value;
                    NotifyPropertyChanged(REFValorAcrescimosEDescontos);
                }
            }

            [XmlIgnore]
            public decimal ValorLiquido
            {
                get { return valorLiquido; }
                set
                {
                    // ValorLiquido is stored, not computed. Changing ValorTotal, ValorDesconto or
                    // any tax value leaves this field as it was, so callers must reassign it after
                    // changing its inputs.
                    if (valorLiquido == value) return;
                    valorLiquido = value;
                    NotifyPropertyChanged(REFValorLiquido);
                }
            }

            [XmlIgnore]
            public int? IdContratoDeServicos
            {
                get { return idContratoDeServicos; }
                set
                {
                    // Nullable guard: null and a contract id are different values, so moving
                    // between them raises REFIdContratoDeServicos.
                    if (idContratoDeServicos == value) return;
                    idContratoDeServicos = value;
                    NotifyPropertyChanged(REFIdContratoDeServicos);
                }
            }

            [XmlIgnore]
            public string CstIcms
            {
                get { return cstIcms; }
                set
                {
                    // Codes are stored verbatim with no trimming, padding or length check, so "00"
                    // and " 00" are different values and each raises a notification.
                    if (cstIcms == value) return;
                    cstIcms = value;
                    NotifyPropertyChanged(REFCstIcms);
                }
            }

            [XmlIgnore]
            public string CstPis
            {
                get { return cstPis; }
                set
                {
                    // Same verbatim, case-sensitive storage as CstIcms; null and "" are distinct.
                    if (cstPis == value) return;
                    cstPis = value;
                    NotifyPropertyChanged(REFCstPis);
                }
            }

            [XmlIgnore]
            public string CstCofins
            {
                get { return cstCofins; }
                set
                {
                    // Independent of CstPis: setting one code does not copy or validate the other.
                    if (cstCofins == value) return;
                    cstCofins = value;
                    NotifyPropertyChanged(REFCstCofins);
                }
            }

            [XmlIgnore]
            public string Csosn
            {
                get { return csosn; }
                set
                {
                    // CstIcms and Csosn can both hold values at once; this setter does not clear
                    // or check the other.
                    if (csosn == value) return;
                    csosn = value;
                    NotifyPropertyChanged(REFCsosn);
                }
            }

            [XmlIgnore]
            public string ModalidadeBcIcms
            {
                get { return modalidadeBcIcms; }
                set
                {
                    // Stored as a string without validation against any list of allowed values.
                    if (modalidadeBcIcms == value) return;
                    modalidadeBcIcms = value;
                    NotifyPropertyChanged(REFModalidadeBcIcms);
                }
            }

            [XmlIgnore]
            public string ModalidadeBcIcmsSt
            {
                get { return modalidadeBcIcmsSt; }
                set
                {
                    // Independent of ModalidadeBcIcms; the two are compared and notified
                    // separately.
                    if (modalidadeBcIcmsSt == value) return;
                    modalidadeBcIcmsSt = value;
                    NotifyPropertyChanged(REFModalidadeBcIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcms
            {
                get { return valorBcIcms; }
                set
                {
                    // Stored as given; PercReducaoBcIcms is not applied to this value here.
                    if (valorBcIcms == value) return;
                    valorBcIcms = value;
                    NotifyPropertyChanged(REFValorBcIcms);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcmsSt
            {
                get { return valorBcIcmsSt; }
                set
                {
                    // Stored as given; no relation to ValorBcIcms is enforced.
                    if (valorBcIcmsSt == value) return;
                    valorBcIcmsSt = value;
                    NotifyPropertyChanged(REFValorBcIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcmsUfDestino
            {
                get { return valorBcIcmsUfDestino; }
                set
                {
                    // Stored as given; changing the destination rates does not touch this base.
                    if (valorBcIcmsUfDestino == value) return;
                    valorBcIcmsUfDestino = value;
                    NotifyPropertyChanged(REFValorBcIcmsUfDestino);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcmsDesonerado
            {
                get { return valorBcIcmsDesonerado; }
                set
                {
                    // Stored as given; independent of ValorBcIcms.
                    if (valorBcIcmsDesonerado == value) return;
                    valorBcIcmsDesonerado = value;
                    NotifyPropertyChanged(REFValorBcIcmsDesonerado);
                }
            }

            [XmlIgnore]
            public decimal ValorBcPis
            {
                get { return valorBcPis; }
                set
                {
                    // Stored as given; the setter does not compare it with ValorTotal or other
                    // bases.
                    if (valorBcPis == value) return;
                    valorBcPis = value;
                    NotifyPropertyChanged(REFValorBcPis);
                }
            }

            [XmlIgnore]
            public decimal ValorBcPisSt
            {
                get { return valorBcPisSt; }
                set
                {
                    // Same guard pattern; a value equal apart from scale, such as 100.0 and
                    // 100.00, returns early.
                    if (valorBcPisSt == value) return;
                    valorBcPisSt = value;
                    NotifyPropertyChanged(REFValorBcPisSt);
                }
            }

            [XmlIgnore]
            public decimal ValorBcCofins
            {
                get { return valorBcCofins; }
                set
                {
                    // Stored as given; independent of ValorBcPis even when they are expected to
                    // match.
                    if (valorBcCofins == value) return;
                    valorBcCofins = value;
                    NotifyPropertyChanged(REFValorBcCofins);
                }
            }

            [XmlIgnore]
            public decimal ValorBcCofinsSt
            {
                get { return valorBcCofinsSt; }
                set
                {
                    // Stored as given; only REFValorBcCofinsSt is raised.
                    if (valorBcCofinsSt == value) return;
                    valorBcCofinsSt = value;
                    NotifyPropertyChanged(REFValorBcCofinsSt);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcms
            {
                get { return aliquotaIcms; }
                set
                {
                    // No range check: any decimal, including negatives or values above 100, is
                    // stored as passed in.
                    if (aliquotaIcms == value) return;
                    aliquotaIcms = value;
                    NotifyPropertyChanged(REFAliquotaIcms);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsSt
            {
                get { return aliquotaIcmsSt; }
                set
                {
                    // Stored as given; changing it does not update ValorIcmsSt.
                    if (aliquotaIcmsSt == value) return;
                    aliquotaIcmsSt = value;
                    NotifyPropertyChanged(REFAliquotaIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsUfDestino
            {
                get { return aliquotaIcmsUfDestino; }
                set
                {
                    // Stored as given; independent of AliquotaIcmsInterestadual.
                    if (aliquotaIcmsUfDestino == value) return;
                    aliquotaIcmsUfDestino = value;
                    NotifyPropertyChanged(REFAliquotaIcmsUfDestino);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsInterestadual
            {
                get { return aliquotaIcmsInterestadual; }
                set
                {
                    // Stored as given; the destination and interstate rates are compared and
                    // notified separately.
                    if (aliquotaIcmsInterestadual == value) return;
                    aliquotaIcmsInterestadual = value;
                    NotifyPropertyChanged(REFAliquotaIcmsInterestadual);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsDesonerado
            {
                get { return aliquotaIcmsDesonerado; }
                set
                {
                    // Stored as given; changing it does not update ValorIcmsDesonerado.
                    if (aliquotaIcmsDesonerado == value) return;
                    aliquotaIcmsDesonerado = value;
                    NotifyPropertyChanged(REFAliquotaIcmsDesonerado);
                }
            }

            [XmlIgnore]
            public decimal AliquotaPis
            {
                get { return aliquotaPis; }
                set
                {
                    // Stored as given; ValorPis is not recalculated from this rate.
                    if (aliquotaPis == value) return;
                    aliquotaPis = value;
                    NotifyPropertyChanged(REFAliquotaPis);
                }
            }

            [XmlIgnore]
            public decimal AliquotaPisSt
            {
                get { return aliquotaPisSt; }
                set
                {
                    // Stored as given; independent of AliquotaPis.
                    if (aliquotaPisSt == value) return;
                    aliquotaPisSt = value;
                    NotifyPropertyChanged(REFAliquotaPisSt);
                }
            }

            [XmlIgnore]
            public decimal AliquotaCofins
            {
                get { return aliquotaCofins; }
                set
                {
                    // Stored as given; ValorCofins is not recalculated here.
                    if (aliquotaCofins == value) return;
                    aliquotaCofins = value;
                    NotifyPropertyChanged(REFAliquotaCofins);
                }
            }

            [XmlIgnore]
            public decimal AliquotaCofinsSt
            {
                get { return aliquotaCofinsSt; }
                set
                {
                    // Stored as given; only REFAliquotaCofinsSt is raised.
                    if (aliquotaCofinsSt == value) return;
                    aliquotaCofinsSt = value;
                    NotifyPropertyChanged(REFAliquotaCofinsSt);
                }
            }

            [XmlIgnore]
            public string MotivoDesoneracaoIcms
            {
                get { return motivoDesoneracaoIcms; }
                set
                {
                    // String guard: null, "" and any differently cased text are each distinct
                    // values.
                    if (motivoDesoneracaoIcms == value) return;
                    motivoDesoneracaoIcms = value;
                    NotifyPropertyChanged(REFMotivoDesoneracaoIcms);
                }
            }

            [XmlIgnore]
            public decimal PercDiferimentoIcms
            {
                get { return percDiferimentoIcms; }
                set
                {
                    // No clamp to any range, so a value such as 150 or -5 is stored unchanged.
                    if (percDiferimentoIcms == value) return;
                    percDiferimentoIcms = value;
                    NotifyPropertyChanged(REFPercDiferimentoIcms);
                }
            }

            [XmlIgnore]
            public string CodigoBeneficioFiscalUF
            {
                get { return codigoBeneficioFiscalUF; }
                set
                {
                    // Stored verbatim; case and surrounding spaces count as differences.
                    if (codigoBeneficioFiscalUF == value) return;
                    codigoBeneficioFiscalUF = value;
                    NotifyPropertyChanged(REFCodigoBeneficioFiscalUF);
                }
            }

            [XmlIgnore]
            public int? IdImovelRural
            {
                get
                {
                    // Returns the field as is; null stays null.
                    return idImovelRural;
                }
                set
                {
                    // Nullable guard as for the other id properties: null against an id always
                    // counts as a change.
                    if (idImovelRural == value) return;
                    idImovelRural = value;
                    NotifyPropertyChanged(REFIdImovelRural);
                }
            }

            [XmlIgnore]
            public bool IsIsentoDeRetencoes
            {
                get { return isIsentoDeRetencoes; }
                set
                {
                    // Bool guard: setting true twice in a row stores and notifies only on the
                    // first call.
                    if (isIsentoDeRetencoes == value) return;
                    isIsentoDeRetencoes = value;
                    NotifyPropertyChanged(REFIsIsentoDeRetencoes);
                }
            }

            [XmlIgnore]
            public decimal PercReducaoBcIcms
            {
                get { return percReducaoBcIcms; }
                set
                {
                    // Stored as given; nothing here reduces ValorBcIcms by this percentage.
                    if (percReducaoBcIcms == value) return;
                    percReducaoBcIcms = value;
                    NotifyPropertyChanged(REFPercReducaoBcIcms);
                }
            }

            [XmlIgnore]
            public string CEnqIpi
            {
                get { return cEnqIpi; }
                set
                {
                    // Stored verbatim; independent of CstIpi.
                    if (cEnqIpi == value) return;
                    cEnqIpi = value;
                    NotifyPropertyChanged(REFCEnqIpi);
                }
            }

            [XmlIgnore]
            public string CstIpi
            {
                get { return cstIpi; }
                set
                {
                    // Stored verbatim, with no validation and no effect on AliquotaIpi.
                    if (cstIpi == value) return;
                    cstIpi = value;
                    NotifyPropertyChanged(REFCstIpi);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIpi
            {
                get { return aliquotaIpi; }
                set
                {
                    // Stored as given; ValorIpi keeps its value until it is set separately.
                    if (aliquotaIpi == value) return;
                    aliquotaIpi = value;
                    NotifyPropertyChanged(REFAliquotaIpi);
                }
            }

            [XmlIgnore]
            public CodificacaoContabilBO CodificacaoDoDebito
            {
                get { return codificacaoDoDebito; }
                set
                {
                    // object.Equals returns true for the same reference or for two nulls, false
                    // when only one side is null, and otherwise calls Equals on the stored
                    // instance. If that Equals reports two distinct instances as equal, the setter
                    // keeps the old instance and raises nothing.
                    if (object.Equals(codificacaoDoDebito, value)) return;
                    codificacaoDoDebito = value;
                    NotifyPropertyChanged(REFCodificacaoDoDebito);
                }
            }

            [XmlIgnore]
            public CodificacaoContabilBO CodificacaoDoCredito
            {
                get { return codificacaoDoCredito; }
                set
                {
                    // Uses the same object.Equals guard as the debit side. The two are
                    // independent, so the same instance can be assigned to both debit and credit.
                    if (object.Equals(codificacaoDoCredito, value)) return;
                    codificacaoDoCredito = value;
                    NotifyPropertyChanged(REFCodificacaoDoCredito);
                }
            }

            //REFORMA TRIBUTÁRIA
            [XmlIgnore]
            public int? IdCstIS
            {
                get { return idCstIS; }
                set
                {
                    // Nullable int guard: moving between null and an id, or between two ids,
                    // raises REFIdCstIS.
                    if (idCstIS == value) return;
                    idCstIS = value;
                    NotifyPropertyChanged(REFIdCstIS);
                }
            }

            [XmlIgnore]
            public int? IdClassTribIS
            {
                get { return idClassTribIS; }
                set
                {
                    // Independent of IdCstIS; the setter does not check that the two ids belong
                    // together.
                    if (idClassTribIS == value) return;
                    idClassTribIS = value;
                    NotifyPropertyChanged(REFIdClassTribIS);
                }
            }

            [XmlIgnore]
            public decimal? ValorBcIs
            {
                get { return valorBcIs; }
                set
                {
                    // Lifted decimal? equality treats null and 0 as different, so setting 0 over
                    // null stores 0 and notifies. Two values equal apart from scale still count as
                    // equal.
                    if (valorBcIs == value) return;
                    valorBcIs = value;
                    NotifyPropertyChanged(REFValorBcIs);
                }
            }

            [XmlIgnore]
            public decimal? AliquotaIs
            {
                get { return aliquotaIs; }
                set
                {
                    // Nullable and stored as given; ValorIs is not recalculated from it.
                    if (aliquotaIs == value) return;
                    aliquotaIs = value;
                    NotifyPropertyChanged(REFAliquotaIs);
                }
            }

            [XmlIgnore]
            public decimal? AliquotaIsEspecifica
            {
                get { return aliquotaIsEspecifica; }
                set
                {
                    // No exclusivity with AliquotaIs: both rates can hold values at the same time.
                    if (aliquotaIsEspecifica == value) return;
                    aliquotaIsEspecifica = value;
                    NotifyPropertyChanged(REFAliquotaIsEspecifica);
                }
            }

            [XmlIgnore]
            public string UTribIs
            {
                get { return uTribIs; }
                set
                {
                    // Stored verbatim; null and "" are distinct values.
                    if (uTribIs == value) return;
                    uTribIs = value;
                    NotifyPropertyChanged(REFUTribIs);
                }
            }

            [XmlIgnore]
            public decimal? QuantidadeTributavelIs
            {
                get { return quantidadeTributavelIs; }
                set
                {
                    // Separate from Quantidade: changing Quantidade neither updates this field nor
                    // raises REFQuantidadeTributavelIs.
                    if (quantidadeTributavelIs == value) return;
                    quantidadeTributavelIs = value;
                    NotifyPropertyChanged(REFQuantidadeTributavelIs);
                }
            }

            [XmlIgnore]
            public decimal? ValorIs
            {
                get { return valorIs; }
                set
                {
                    // Stored as given; with ValorBcIs 100 and AliquotaIs 2, this field keeps its
                    // last assigned value rather than becoming 2, until it is set explicitly.
                    if (valorIs == value) return;
                    valorIs = value;
                    NotifyPropertyChanged(REFValorIs);
                }
            }

            [XmlIgnore]
            public int? IdCstIBSCBS
            {
                get { return idCstIBSCBS; }
                set
                {
                    // Nullable int guard as for IdCstIS; null and an id are different values.
                    if (idCstIBSCBS == value) return;
                    idCstIBSCBS = value;
                    NotifyPropertyChanged(REFIdCstIBSCBS);
                }
            }

            [XmlIgnore]
            public int? IdClassTribIBSCBS
            {
                get { return idClassTribIBSCBS; }
                set
                {
                    // Independent of IdCstIBSCBS; no pairing between the two is checked here.
                    if (idClassTribIBSCBS == value) return;
                    idClassTribIBSCBS = value;
                    NotifyPropertyChanged(REFIdClassTribIBSCBS);
                }
            }

            [XmlIgnore]
            public decimal? ValorBcIbsCbs
            {
                get { return valorBcIbsCbs; }
                set
                {
                    // decimal? guard: null to 0 notifies, and 0 back to null notifies again.
                    if (valorBcIbsCbs == value) return;
                    valorBcIbsCbs = value;
                    NotifyPropertyChanged(REFValorBcIbsCbs);
                }
            }

            [XmlIgnore]
            public decimal? AliquotaIbsUf
            {
                get { return aliquotaIbsUf; }
                set
                {
                    // Stored as given; the setter does not apply PercDiferimentoIbsUf or any other
                    // value to it.
                    if (aliquotaIbsUf == value) return;
                    aliquotaIbsUf = value;
                    NotifyPropertyChanged(REFAliquotaIbsUf);
                }
            }

            [XmlIgnore]
            public decimal? PercDiferimentoIbsUf
            {
                get { return percDiferimentoIbsUf; }
                set
                {
                    // Stored without any range check; ValorDiferimentoIbsUf is not derived from it
                    // here.
                    if (percDiferimentoIbsUf == value) return;
                    percDiferimentoIbsUf = value;
                    NotifyPropertyChanged(REFPercDiferimentoIbsUf);
                }
            }

            [XmlIgnore]
            public decimal? ValorDiferimentoIbsUf
            {
                get { return valorDiferimentoIbsUf; }
                set
                {
                    // Stored as given, independent of PercDiferimentoIbsUf, so callers keep the
                    // two consistent themselves.
                    if (valorDiferimentoIbsUf == value) return;
                    valorDiferimentoIbsUf = value;
                    NotifyPropertyChanged(REFValorDiferimentoIbsUf);
                }
            }

            [XmlIgnore]
            public decimal? ValorDevolucaoTributoIbsUf
            {
                get { return valorDevolucaoTributoIbsUf; }
                set
                {
                    // Same decimal? guard as the other nullable values: null and 0 are different
                    // values, and scale-only differences return early.
                    if (valorDevolucaoTributoIbsUf == value) return;
                    valorDevolucaoTributoIbsUf = value;
                    NotifyPropertyChanged(REFValorDevolucaoTributoIbsUf);
                }
            }
        }
    }
}
