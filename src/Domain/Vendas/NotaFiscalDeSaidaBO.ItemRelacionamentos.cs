using Constants;
using Domain.Estoques;
using System;

namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        public partial class Item : BasicBO
        {
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "vIBSReducao")] public decimal? PercReducaoAliquotaIbsUf { get => iku; set { if (Equals(iku, value)) return; iku = value; OnPropertyChanged(nameof(PercReducaoAliquotaIbsUf)); } }
			/// <summary>Alíquota efetiva na apuração</summary>
			[Mapping(Name = "pIBSEfetivaUf", MaximumDecimalPlaces = 4)] public decimal? AliquotaEfetivaIbsUf { get => ikv; set { if (Equals(ikv, value)) return; ikv = value; OnPropertyChanged(nameof(AliquotaEfetivaIbsUf)); } }
			/// <summary>Cálculo do valor do IBS UF efetivo na apuração</summary>
			[Mapping(Name = "vIBSEfetivaUf")] public decimal? ValorIbsUf { get => ikw; set { if (Equals(ikw, value)) return; ikw = value; OnPropertyChanged(nameof(ValorIbsUf)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada</summary>
			[Mapping(Name = "pIBSMun")] public decimal? AliquotaIbsMunicipio { get => ikx; set { if (Equals(ikx, value)) return; ikx = value; OnPropertyChanged(nameof(AliquotaIbsMunicipio)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada</summary>
			[Mapping(Name = "pDif")] public decimal? PercDiferimentoIbsMunicipio { get => iky; set { if (Equals(iky, value)) return; iky = value; OnPropertyChanged(nameof(PercDiferimentoIbsMunicipio)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada</summary>
			[Mapping(Name = "vDif")] public decimal? ValorDiferimentoIbsMunicipio { get => ikz; set { if (Equals(ikz, value)) return; ikz = value; OnPropertyChanged(nameof(ValorDiferimentoIbsMunicipio)); } }
			/// <summary>Guarda devolução do tributo se informado em operação que não devolve, sem qualquer impacto em apuração, ou se por meio de despacho administrativo, ou mesmo se desconhecida.</summary>
			[Mapping(Name = "vDevTrib")] public decimal? ValorDevolucaoTributoIbsMunicipio { get => ila; set { if (Equals(ila, value)) return; ila = value; OnPropertyChanged(nameof(ValorDevolucaoTributoIbsMunicipio)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória</summary>
			[Mapping(Name = "vIBSReducao")] public decimal? PercReducaoAliquotaIbsMunicipio { get => ilb; set { if (Equals(ilb, value)) return; ilb = value; OnPropertyChanged(nameof(PercReducaoAliquotaIbsMunicipio)); } }
			/// <summary>Alíquota efetiva na apuração</summary>
			[Mapping(Name = "pIBSEfetivaMun", MaximumDecimalPlaces = 4)] public decimal? AliquotaEfetivaIbsMunicipio { get => ilc; set { if (Equals(ilc, value)) return; ilc = value; OnPropertyChanged(nameof(AliquotaEfetivaIbsMunicipio)); } }
			/// <summary>Cálculo do valor do IBS Municipio efetivo na apuração</summary>
			[Mapping(Name = "vIBSEfetivaMun")] public decimal? ValorIbsMunicipio { get => ild; set { if (Equals(ild, value)) return; ild = value; OnPropertyChanged(nameof(ValorIbsMunicipio)); } }
			/// <summary>Cálculo do valor do IBS total efetivo na apuração</summary>
			[Mapping(Name = "vIBSEfetivaTotal")] public decimal? ValorIbs { get => ile; set { if (Equals(ile, value)) return; ile = value; OnPropertyChanged(nameof(ValorIbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "pCBS")] public decimal? AliquotaCbs { get => ilf; set { if (Equals(ilf, value)) return; ilf = value; OnPropertyChanged(nameof(AliquotaCbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "pDif")] public decimal? PercDiferimentoCbs { get => ilg; set { if (Equals(ilg, value)) return; ilg = value; OnPropertyChanged(nameof(PercDiferimentoCbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "vCBSDif")] public decimal? ValorDiferimentoCbs { get => ilh; set { if (Equals(ilh, value)) return; ilh = value; OnPropertyChanged(nameof(ValorDiferimentoCbs)); } }
			/// <summary>Guarda devolução do tributo se informado em operação que não devolve, sem qualquer impacto em apuração, ou se por meio de despacho administrativo, ou mesmo se desconhecida. </summary>
			[Mapping(Name = "vDevTrib")] public decimal? ValorDevolucaoTributoCbs { get => ili; set { if (Equals(ili, value)) return; ili = value; OnPropertyChanged(nameof(ValorDevolucaoTributoCbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "vCBSReducao")] public decimal? PercReducaoAliquotaCbs { get => ilj; set { if (Equals(ilj, value)) return; ilj = value; OnPropertyChanged(nameof(PercReducaoAliquotaCbs)); } }
			/// <summary>Alíquota efetiva na apuração</summary>
			[Mapping(Name = "pCBSEfetiva", MaximumDecimalPlaces = 4)] public decimal? AliquotaEfetivaCbs { get => ilk; set { if (Equals(ilk, value)) return; ilk = value; OnPropertyChanged(nameof(AliquotaEfetivaCbs)); } }
			/// <summary>Cálculo do valor do CBS efetivo na apuração</summary>
			[Mapping(Name = "vCBSEfetiva")] public decimal? ValorCbs { get => ill; set { if (Equals(ill, value)) return; ill = value; OnPropertyChanged(nameof(ValorCbs)); } }
			/// <summary>Código conforme tabela referente aos aos créditos presumidos de IBS e CBS na Zona Franca de Manaus e Áreas de Livre Comércio, ou seja, somente aqueles previstos no artigo 450 do PLP 68/24 – PC  (tabela já existente nos sistema dos Contribuintes)</summary>
			[Mapping(Name = "cCredPres", MaximumLength = 2)] public string CodigoCredPresOper { get => ilm; set { if (string.Equals(ilm, value, StringComparison.Ordinal)) return; ilm = value; OnPropertyChanged(nameof(CodigoCredPresOper)); } }
			/// <summary>A BC é a base original, sem zerar IBS, só CBS na Zona Franca, se for o caso.</summary>
			[Mapping(Name = "vBCCredPres", MaximumDecimalPlaces = 2)] public decimal? ValorBcCredPresOper { get => iln; set { if (Equals(iln, value)) return; iln = value; OnPropertyChanged(nameof(ValorBcCredPresOper)); } }
			/// <summary>Guarda só se informado pela Liquidante</summary>
			[Mapping(Name = "pCredPresIBS")] public decimal? PercCredPresIbs { get => ilo; set { if (Equals(ilo, value)) return; ilo = value; OnPropertyChanged(nameof(PercCredPresIbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresIBS")] public decimal? ValorCredPresIbs { get => ilp; set { if (Equals(ilp, value)) return; ilp = value; OnPropertyChanged(nameof(ValorCredPresIbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresCondSusIBS")] public decimal? ValorCredPresCondSusIbs { get => ilq; set { if (Equals(ilq, value)) return; ilq = value; OnPropertyChanged(nameof(ValorCredPresCondSusIbs)); } }
			/// <summary>Guarda só se informado pela Liquidante</summary>
			[Mapping(Name = "pCredPresCBS")] public decimal? PercCredPresCbs { get => ilr; set { if (Equals(ilr, value)) return; ilr = value; OnPropertyChanged(nameof(PercCredPresCbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresCBS")] public decimal? ValorCredPresCbs { get => ils; set { if (Equals(ils, value)) return; ils = value; OnPropertyChanged(nameof(ValorCredPresCbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresCondSusCBS")] public decimal? ValorCredPresCondSusCbs { get => ilt; set { if (Equals(ilt, value)) return; ilt = value; OnPropertyChanged(nameof(ValorCredPresCondSusCbs)); } }

			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "qBCMono", MaximumDecimalPlaces =4)] public decimal? QBcMonofasia { get => ilu; set { if (Equals(ilu, value)) return; ilu = value; OnPropertyChanged(nameof(QBcMonofasia)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemIBS", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemIbs { get => ilv; set { if (Equals(ilv, value)) return; ilv = value; OnPropertyChanged(nameof(AliquotaAdRemIbs)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemCBS", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemCbs { get => ilw; set { if (Equals(ilw, value)) return; ilw = value; OnPropertyChanged(nameof(AliquotaAdRemCbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSMono")] public decimal? ValorIbsMonofasico { get => ilx; set { if (Equals(ilx, value)) return; ilx = value; OnPropertyChanged(nameof(ValorIbsMonofasico)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSMono")] public decimal? ValorCbsMonofasica { get => ily; set { if (Equals(ily, value)) return; ily = value; OnPropertyChanged(nameof(ValorCbsMonofasica)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "qBCMonoReten", MaximumDecimalPlaces = 4)] public decimal? QBcMonofasiaRetencao { get => ilz; set { if (Equals(ilz, value)) return; ilz = value; OnPropertyChanged(nameof(QBcMonofasiaRetencao)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemIBSReten", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemIbsRetencao { get => ima; set { if (Equals(ima, value)) return; ima = value; OnPropertyChanged(nameof(AliquotaAdRemIbsRetencao)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSMonoReten")] public decimal? ValorIbsMonofasicoRetencao { get => imb; set { if (Equals(imb, value)) return; imb = value; OnPropertyChanged(nameof(ValorIbsMonofasicoRetencao)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemCBSReten", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemCbsRetencao { get => imc; set { if (Equals(imc, value)) return; imc = value; OnPropertyChanged(nameof(AliquotaAdRemCbsRetencao)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSMonoReten")] public decimal? ValorCbsMonofasicaRetencao { get => imd; set { if (Equals(imd, value)) return; imd = value; OnPropertyChanged(nameof(ValorCbsMonofasicaRetencao)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "qBCMonoRet", MaximumDecimalPlaces = 4)] public decimal? QBcMonofasiaRetida { get => ime; set { if (Equals(ime, value)) return; ime = value; OnPropertyChanged(nameof(QBcMonofasiaRetida)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemIBSRet", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemIbsRetida { get => imf; set { if (Equals(imf, value)) return; imf = value; OnPropertyChanged(nameof(AliquotaAdRemIbsRetida)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSMonoRet")] public decimal? ValorIbsMonofasicoRetido { get => img; set { if (Equals(img, value)) return; img = value; OnPropertyChanged(nameof(ValorIbsMonofasicoRetido)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemCBSRet", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemCbsRetida { get => imh; set { if (Equals(imh, value)) return; imh = value; OnPropertyChanged(nameof(AliquotaAdRemCbsRetida)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSMonoRet")] public decimal? ValorCbsMonofasicaRetida { get => imi; set { if (Equals(imi, value)) return; imi = value; OnPropertyChanged(nameof(ValorCbsMonofasicaRetida)); } }

			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "pDifIBS", MaximumDecimalPlaces = 4)] public decimal? PercDiferimentoIbsMonofasia { get => imj; set { if (Equals(imj, value)) return; imj = value; OnPropertyChanged(nameof(PercDiferimentoIbsMonofasia)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSDif")] public decimal? ValorIbsMonofasicoDiferido { get => imk; set { if (Equals(imk, value)) return; imk = value; OnPropertyChanged(nameof(ValorIbsMonofasicoDiferido)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "pDifCBS", MaximumDecimalPlaces = 4)] public decimal? PercDiferimentoCbsMonofasia { get => iml; set { if (Equals(iml, value)) return; iml = value; OnPropertyChanged(nameof(PercDiferimentoCbsMonofasia)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSDif")] public decimal? ValorCbsMonofasicaDiferida { get => imm; set { if (Equals(imm, value)) return; imm = value; OnPropertyChanged(nameof(ValorCbsMonofasicaDiferida)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vTotIBSMonoItem")] public decimal? ValorTotalIbsMonofasicoItem { get => imn; set { if (Equals(imn, value)) return; imn = value; OnPropertyChanged(nameof(ValorTotalIbsMonofasicoItem)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vTotCBSMonoItem")] public decimal? ValorTotalCbsMonofasicaItem { get => imo; set { if (Equals(imo, value)) return; imo = value; OnPropertyChanged(nameof(ValorTotalCbsMonofasicaItem)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "vIBSTransf")] public decimal? ValorIbsTransferido { get => imp; set { if (Equals(imp, value)) return; imp = value; OnPropertyChanged(nameof(ValorIbsTransferido)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "vCBSTransf")] public decimal? ValorCbsTransferido { get => imq; set { if (Equals(imq, value)) return; imq = value; OnPropertyChanged(nameof(ValorCbsTransferido)); } }

			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "comp", MaximumLength = 6)] public string CompetApurCredPresIbsZfm { get => imr; set { if (string.Equals(imr, value, StringComparison.Ordinal)) return; imr = value; OnPropertyChanged(nameof(CompetApurCredPresIbsZfm)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "tpCredPres", MaximumLength = 1)] public string TipoCredPresIbsZfm { get => ims; set { if (string.Equals(ims, value, StringComparison.Ordinal)) return; ims = value; OnPropertyChanged(nameof(TipoCredPresIbsZfm)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "vCredPres", MaximumDecimalPlaces = 2)] public decimal? ValorCredPresIbsZfm { get => imt; set { if (Equals(imt, value)) return; imt = value; OnPropertyChanged(nameof(ValorCredPresIbsZfm)); } }

			[Mapping(Name = "idCst")] public int? IdCstRegularIbsCbs { get => imu; set { if (Equals(imu, value)) return; imu = value; OnPropertyChanged(nameof(IdCstRegularIbsCbs)); } }
			[Mapping(Name = "IdClassTrib")] public int? IdClassTribRegularIbsCbs { get => imv; set { if (Equals(imv, value)) return; imv = value; OnPropertyChanged(nameof(IdClassTribRegularIbsCbs)); } }
			[Mapping(Name = "pIBSUF", MaximumDecimalPlaces = 4)] public decimal? AliquotaRegularIbsUf { get => imw; set { if (Equals(imw, value)) return; imw = value; OnPropertyChanged(nameof(AliquotaRegularIbsUf)); } }
			[Mapping(Name = "vIBSUF")] public decimal? ValorRegularIbsUf { get => imx; set { if (Equals(imx, value)) return; imx = value; OnPropertyChanged(nameof(ValorRegularIbsUf)); } }
			[Mapping(Name = "pIBSMun", MaximumDecimalPlaces = 4)] public decimal? AliquotaRegularIbsMunicipio { get => imy; set { if (Equals(imy, value)) return; imy = value; OnPropertyChanged(nameof(AliquotaRegularIbsMunicipio)); } }
			[Mapping(Name = "vIBSMun")] public decimal? ValorRegularIbsMunicipio { get => imz; set { if (Equals(imz, value)) return; imz = value; OnPropertyChanged(nameof(ValorRegularIbsMunicipio)); } }
			[Mapping(Name = "pCBS", MaximumDecimalPlaces = 4)] public decimal? AliquotaRegularCbs { get => ina; set { if (Equals(ina, value)) return; ina = value; OnPropertyChanged(nameof(AliquotaRegularCbs)); } }
			[Mapping(Name = "vCBS")] public decimal? ValorRegularCbs { get => inb; set { if (Equals(inb, value)) return; inb = value; OnPropertyChanged(nameof(ValorRegularCbs)); } }

			/// <summary>Peso do item em quilos. Calculado a partir da unidade de medida.</summary>
			public decimal PesoEmKg => decimal.Round(this.Quantidade * (this.UnidadeDeMedida.FatorDeConversaoParaKg ?? decimal.Zero), 0);

			[Mapping(Inverted = true)]
			public NotaFiscalDeSaidaBO Nota
			{
				get => inc;
				internal set
				{
					if (Equals(inc, value)) return;
					inc = value;
					OnPropertyChanged(nameof(ItemDeConfirmacaoDeEntrega));
					OnPropertyChanged(nameof(Nota));
				}
			}
			[Mapping(Name = "itemEstId", Inverted = true)]
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (!this.idItem.HasValue) return null;
                    if (itemDeEstoque != null) return itemDeEstoque;
                    this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItem.Value);
                    if (this.itemDeEstoque == null) throw new Exception($"Item de estoque {this.idItem} não encontrado!");
                    this.itemDeEstoque.Repositorio = this.itemDeEstoque.Repositorio ?? this.repositorio;
                    return itemDeEstoque;
                }
            }
            [Mapping(Name = "cvgPPCtrId", Inverted = true)]
            public ContratoDeVendaDeGraosBO ContratoDeVendaDeGraos
            {
                get
                {
                    if (!this.idContratoDeVendaDeGraos.HasValue) return null;
                    if (contratoDeVendaDeGraos != null) return contratoDeVendaDeGraos;
                    this.contratoDeVendaDeGraos = this.repositorio.ContratosDeVendaDeGraos.Consulta(this.idContratoDeVendaDeGraos.Value);
                    if (this.contratoDeVendaDeGraos == null) throw new Exception($"Contrato de venda {this.idContratoDeVendaDeGraos} não encontrado!");
                    this.contratoDeVendaDeGraos.Repositorio = this.contratoDeVendaDeGraos.Repositorio ?? this.repositorio;
                    return contratoDeVendaDeGraos;
                }
            }
        }
    }
}
