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
            [XmlIgnore]
            public int? IdRomaneio
            {
                get { return iia; }
                set
                {
                    if (iia == value) return;
                    iia = value;
                    NotifyPropertyChanged(REFIdRomaneio);
                }
            }

            [XmlIgnore]
            public int? CfopSaida
            {
                get { return iib; }
                set
                {
                    if (iib == value) return;
                    iib = value;
                    NotifyPropertyChanged(REFCfopSaida);
                }
            }

            [XmlIgnore]
            public string Especificacoes
            {
                get { return iic; }
                set
                {
                    if (iic == value) return;
                    iic = value;
                    NotifyPropertyChanged(REFEspecificacoes);
                }
            }

            [XmlIgnore]
            public string InformacoesAdicionais
            {
                get { return iid; }
                set
                {
                    if (iid == value) return;
                    iid = value;
                    NotifyPropertyChanged(REFInformacoesAdicionais);
                }
            }

            [XmlIgnore]
            public decimal Quantidade
            {
                get { return iie; }
                set
                {
                    if (iie == value) return;
                    iie = value;
                    NotifyPropertyChanged(REFPesoEmKg);
                    NotifyPropertyChanged(REFQuantidade);
                }
            }

            [XmlIgnore]
            public decimal ValorUnitario
            {
                get { return iif; }
                set
                {
                    if (iif == value) return;
                    iif = value;
                    NotifyPropertyChanged(REFValorUnitario);
                }
            }

            [XmlIgnore]
            public decimal ValorTotal
            {
                get { return iig; }
                set
                {
                    if (iig == value) return;
                    iig = value;
                    NotifyPropertyChanged(REFValorTotal);
                }
            }

            [XmlIgnore]
            public decimal ValorDesconto
            {
                get { return iih; }
                set
                {
                    if (iih == value) return;
                    iih = value;
                    NotifyPropertyChanged(REFValorDesconto);
                }
            }

            [XmlIgnore]
            public decimal ValorIcms
            {
                get { return iii; }
                set
                {
                    if (iii == value) return;
                    iii = value;
                    NotifyPropertyChanged(REFValorIcms);
                }
            }

            [XmlIgnore]
            public decimal ValorIcmsSt
            {
                get { return iij; }
                set
                {
                    if (iij == value) return;
                    iij = value;
                    NotifyPropertyChanged(REFValorIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorIcmsUfDestino
            {
                get { return iik; }
                set
                {
                    if (iik == value) return;
                    iik = value;
                    NotifyPropertyChanged(REFValorIcmsUfDestino);
                }
            }

            [XmlIgnore]
            public decimal ValorIcmsDesonerado
            {
                get { return iil; }
                set
                {
                    if (iil == value) return;
                    iil = value;
                    NotifyPropertyChanged(REFValorIcmsDesonerado);
                }
            }

            [XmlIgnore]
            public decimal ValorIpi
            {
                get { return iim; }
                set
                {
                    if (iim == value) return;
                    iim = value;
                    NotifyPropertyChanged(REFValorIpi);
                }
            }

            [XmlIgnore]
            public decimal ValorPis
            {
                get { return iin; }
                set
                {
                    if (iin == value) return;
                    iin = value;
                    NotifyPropertyChanged(REFValorPis);
                }
            }

            [XmlIgnore]
            public decimal ValorPisSt
            {
                get { return iio; }
                set
                {
                    if (iio == value) return;
                    iio = value;
                    NotifyPropertyChanged(REFValorPisSt);
                }
            }

            [XmlIgnore]
            public decimal ValorCofins
            {
                get { return iip; }
                set
                {
                    if (iip == value) return;
                    iip = value;
                    NotifyPropertyChanged(REFValorCofins);
                }
            }

            [XmlIgnore]
            public decimal ValorCofinsSt
            {
                get { return iiq; }
                set
                {
                    if (iiq == value) return;
                    iiq = value;
                    NotifyPropertyChanged(REFValorCofinsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorFrete
            {
                get { return iir; }
                set
                {
                    if (iir == value) return;
                    iir = value;
                    NotifyPropertyChanged(REFValorFrete);
                }
            }

            [XmlIgnore]
            public decimal ValorSeguro
            {
                get { return iis; }
                set
                {
                    if (iis == value) return;
                    iis = value;
                    NotifyPropertyChanged(REFValorSeguro);
                }
            }

            [XmlIgnore]
            public decimal ValorOutrasDespesas
            {
                get { return iit; }
                set
                {
                    if (iit == value) return;
                    iit = value;
                    NotifyPropertyChanged(REFValorOutrasDespesas);
                }
            }

            [XmlIgnore]
            public decimal ValorAcrescimosEDescontos
            {
                get { return iiu; }
                set
                {
                    if (iiu == value) return;
                    iiu = value;
                    NotifyPropertyChanged(REFValorAcrescimosEDescontos);
                }
            }

            [XmlIgnore]
            public decimal ValorLiquido
            {
                get { return iiv; }
                set
                {
                    if (iiv == value) return;
                    iiv = value;
                    NotifyPropertyChanged(REFValorLiquido);
                }
            }

            [XmlIgnore]
            public int? IdContratoDeServicos
            {
                get { return iiw; }
                set
                {
                    if (iiw == value) return;
                    iiw = value;
                    NotifyPropertyChanged(REFIdContratoDeServicos);
                }
            }

            [XmlIgnore]
            public string CstIcms
            {
                get { return iix; }
                set
                {
                    if (iix == value) return;
                    iix = value;
                    NotifyPropertyChanged(REFCstIcms);
                }
            }

            [XmlIgnore]
            public string CstPis
            {
                get { return iiy; }
                set
                {
                    if (iiy == value) return;
                    iiy = value;
                    NotifyPropertyChanged(REFCstPis);
                }
            }

            [XmlIgnore]
            public string CstCofins
            {
                get { return iiz; }
                set
                {
                    if (iiz == value) return;
                    iiz = value;
                    NotifyPropertyChanged(REFCstCofins);
                }
            }

            [XmlIgnore]
            public string Csosn
            {
                get { return ija; }
                set
                {
                    if (ija == value) return;
                    ija = value;
                    NotifyPropertyChanged(REFCsosn);
                }
            }

            [XmlIgnore]
            public string ModalidadeBcIcms
            {
                get { return ijb; }
                set
                {
                    if (ijb == value) return;
                    ijb = value;
                    NotifyPropertyChanged(REFModalidadeBcIcms);
                }
            }

            [XmlIgnore]
            public string ModalidadeBcIcmsSt
            {
                get { return ijc; }
                set
                {
                    if (ijc == value) return;
                    ijc = value;
                    NotifyPropertyChanged(REFModalidadeBcIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcms
            {
                get { return ijd; }
                set
                {
                    if (ijd == value) return;
                    ijd = value;
                    NotifyPropertyChanged(REFValorBcIcms);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcmsSt
            {
                get { return ije; }
                set
                {
                    if (ije == value) return;
                    ije = value;
                    NotifyPropertyChanged(REFValorBcIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcmsUfDestino
            {
                get { return ijf; }
                set
                {
                    if (ijf == value) return;
                    ijf = value;
                    NotifyPropertyChanged(REFValorBcIcmsUfDestino);
                }
            }

            [XmlIgnore]
            public decimal ValorBcIcmsDesonerado
            {
                get { return ijg; }
                set
                {
                    if (ijg == value) return;
                    ijg = value;
                    NotifyPropertyChanged(REFValorBcIcmsDesonerado);
                }
            }

            [XmlIgnore]
            public decimal ValorBcPis
            {
                get { return ijh; }
                set
                {
                    if (ijh == value) return;
                    ijh = value;
                    NotifyPropertyChanged(REFValorBcPis);
                }
            }

            [XmlIgnore]
            public decimal ValorBcPisSt
            {
                get { return iji; }
                set
                {
                    if (iji == value) return;
                    iji = value;
                    NotifyPropertyChanged(REFValorBcPisSt);
                }
            }

            [XmlIgnore]
            public decimal ValorBcCofins
            {
                get { return ijj; }
                set
                {
                    if (ijj == value) return;
                    ijj = value;
                    NotifyPropertyChanged(REFValorBcCofins);
                }
            }

            [XmlIgnore]
            public decimal ValorBcCofinsSt
            {
                get { return ijk; }
                set
                {
                    if (ijk == value) return;
                    ijk = value;
                    NotifyPropertyChanged(REFValorBcCofinsSt);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcms
            {
                get { return ijl; }
                set
                {
                    if (ijl == value) return;
                    ijl = value;
                    NotifyPropertyChanged(REFAliquotaIcms);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsSt
            {
                get { return ijm; }
                set
                {
                    if (ijm == value) return;
                    ijm = value;
                    NotifyPropertyChanged(REFAliquotaIcmsSt);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsUfDestino
            {
                get { return ijn; }
                set
                {
                    if (ijn == value) return;
                    ijn = value;
                    NotifyPropertyChanged(REFAliquotaIcmsUfDestino);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsInterestadual
            {
                get { return ijo; }
                set
                {
                    if (ijo == value) return;
                    ijo = value;
                    NotifyPropertyChanged(REFAliquotaIcmsInterestadual);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIcmsDesonerado
            {
                get { return ijp; }
                set
                {
                    if (ijp == value) return;
                    ijp = value;
                    NotifyPropertyChanged(REFAliquotaIcmsDesonerado);
                }
            }

            [XmlIgnore]
            public decimal AliquotaPis
            {
                get { return ijq; }
                set
                {
                    if (ijq == value) return;
                    ijq = value;
                    NotifyPropertyChanged(REFAliquotaPis);
                }
            }

            [XmlIgnore]
            public decimal AliquotaPisSt
            {
                get { return ijr; }
                set
                {
                    if (ijr == value) return;
                    ijr = value;
                    NotifyPropertyChanged(REFAliquotaPisSt);
                }
            }

            [XmlIgnore]
            public decimal AliquotaCofins
            {
                get { return ijs; }
                set
                {
                    if (ijs == value) return;
                    ijs = value;
                    NotifyPropertyChanged(REFAliquotaCofins);
                }
            }

            [XmlIgnore]
            public decimal AliquotaCofinsSt
            {
                get { return ijt; }
                set
                {
                    if (ijt == value) return;
                    ijt = value;
                    NotifyPropertyChanged(REFAliquotaCofinsSt);
                }
            }

            [XmlIgnore]
            public string MotivoDesoneracaoIcms
            {
                get { return iju; }
                set
                {
                    if (iju == value) return;
                    iju = value;
                    NotifyPropertyChanged(REFMotivoDesoneracaoIcms);
                }
            }

            [XmlIgnore]
            public decimal PercDiferimentoIcms
            {
                get { return ijv; }
                set
                {
                    if (ijv == value) return;
                    ijv = value;
                    NotifyPropertyChanged(REFPercDiferimentoIcms);
                }
            }

            [XmlIgnore]
            public string CodigoBeneficioFiscalUF
            {
                get { return ijw; }
                set
                {
                    if (ijw == value) return;
                    ijw = value;
                    NotifyPropertyChanged(REFCodigoBeneficioFiscalUF);
                }
            }

            [XmlIgnore]
            public int? IdImovelRural
            {
                get
                {
                    return ijx;
                }
                set
                {
                    if (ijx == value) return;
                    ijx = value;
                    NotifyPropertyChanged(REFIdImovelRural);
                }
            }

            [XmlIgnore]
            public bool IsIsentoDeRetencoes
            {
                get { return ijy; }
                set
                {
                    if (ijy == value) return;
                    ijy = value;
                    NotifyPropertyChanged(REFIsIsentoDeRetencoes);
                }
            }

            [XmlIgnore]
            public decimal PercReducaoBcIcms
            {
                get { return ijz; }
                set
                {
                    if (ijz == value) return;
                    ijz = value;
                    NotifyPropertyChanged(REFPercReducaoBcIcms);
                }
            }

            [XmlIgnore]
            public string CEnqIpi
            {
                get { return ika; }
                set
                {
                    if (ika == value) return;
                    ika = value;
                    NotifyPropertyChanged(REFCEnqIpi);
                }
            }

            [XmlIgnore]
            public string CstIpi
            {
                get { return ikb; }
                set
                {
                    if (ikb == value) return;
                    ikb = value;
                    NotifyPropertyChanged(REFCstIpi);
                }
            }

            [XmlIgnore]
            public decimal AliquotaIpi
            {
                get { return ikc; }
                set
                {
                    if (ikc == value) return;
                    ikc = value;
                    NotifyPropertyChanged(REFAliquotaIpi);
                }
            }

            [XmlIgnore]
            public CodificacaoContabilBO CodificacaoDoDebito
            {
                get { return ikd; }
                set
                {
                    if (object.Equals(ikd, value)) return;
                    ikd = value;
                    NotifyPropertyChanged(REFCodificacaoDoDebito);
                }
            }

            [XmlIgnore]
            public CodificacaoContabilBO CodificacaoDoCredito
            {
                get { return ike; }
                set
                {
                    if (object.Equals(ike, value)) return;
                    ike = value;
                    NotifyPropertyChanged(REFCodificacaoDoCredito);
                }
            }

            //REFORMA TRIBUTÁRIA
            [XmlIgnore]
            public int? IdCstIS
            {
                get { return ikf; }
                set
                {
                    if (ikf == value) return;
                    ikf = value;
                    NotifyPropertyChanged(REFIdCstIS);
                }
            }

            [XmlIgnore]
            public int? IdClassTribIS
            {
                get { return ikg; }
                set
                {
                    if (ikg == value) return;
                    ikg = value;
                    NotifyPropertyChanged(REFIdClassTribIS);
                }
            }

            [XmlIgnore]
            public decimal? ValorBcIs
            {
                get { return ikh; }
                set
                {
                    if (ikh == value) return;
                    ikh = value;
                    NotifyPropertyChanged(REFValorBcIs);
                }
            }

            [XmlIgnore]
            public decimal? AliquotaIs
            {
                get { return iki; }
                set
                {
                    if (iki == value) return;
                    iki = value;
                    NotifyPropertyChanged(REFAliquotaIs);
                }
            }

            [XmlIgnore]
            public decimal? AliquotaIsEspecifica
            {
                get { return ikj; }
                set
                {
                    if (ikj == value) return;
                    ikj = value;
                    NotifyPropertyChanged(REFAliquotaIsEspecifica);
                }
            }

            [XmlIgnore]
            public string UTribIs
            {
                get { return ikk; }
                set
                {
                    if (ikk == value) return;
                    ikk = value;
                    NotifyPropertyChanged(REFUTribIs);
                }
            }

            [XmlIgnore]
            public decimal? QuantidadeTributavelIs
            {
                get { return ikl; }
                set
                {
                    if (ikl == value) return;
                    ikl = value;
                    NotifyPropertyChanged(REFQuantidadeTributavelIs);
                }
            }

            [XmlIgnore]
            public decimal? ValorIs
            {
                get { return ikm; }
                set
                {
                    if (ikm == value) return;
                    ikm = value;
                    NotifyPropertyChanged(REFValorIs);
                }
            }

            [XmlIgnore]
            public int? IdCstIBSCBS
            {
                get { return ikn; }
                set
                {
                    if (ikn == value) return;
                    ikn = value;
                    NotifyPropertyChanged(REFIdCstIBSCBS);
                }
            }

            [XmlIgnore]
            public int? IdClassTribIBSCBS
            {
                get { return iko; }
                set
                {
                    if (iko == value) return;
                    iko = value;
                    NotifyPropertyChanged(REFIdClassTribIBSCBS);
                }
            }

            [XmlIgnore]
            public decimal? ValorBcIbsCbs
            {
                get { return ikp; }
                set
                {
                    if (ikp == value) return;
                    ikp = value;
                    NotifyPropertyChanged(REFValorBcIbsCbs);
                }
            }

            [XmlIgnore]
            public decimal? AliquotaIbsUf
            {
                get { return ikq; }
                set
                {
                    if (ikq == value) return;
                    ikq = value;
                    NotifyPropertyChanged(REFAliquotaIbsUf);
                }
            }

            [XmlIgnore]
            public decimal? PercDiferimentoIbsUf
            {
                get { return ikr; }
                set
                {
                    if (ikr == value) return;
                    ikr = value;
                    NotifyPropertyChanged(REFPercDiferimentoIbsUf);
                }
            }

            [XmlIgnore]
            public decimal? ValorDiferimentoIbsUf
            {
                get { return iks; }
                set
                {
                    if (iks == value) return;
                    iks = value;
                    NotifyPropertyChanged(REFValorDiferimentoIbsUf);
                }
            }

            [XmlIgnore]
            public decimal? ValorDevolucaoTributoIbsUf
            {
                get { return ikt; }
                set
                {
                    if (ikt == value) return;
                    ikt = value;
                    NotifyPropertyChanged(REFValorDevolucaoTributoIbsUf);
                }
            }
        }
    }
}
