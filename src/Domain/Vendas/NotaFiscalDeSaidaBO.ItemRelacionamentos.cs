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
			[Mapping(Name = "vIBSReducao")] public decimal? PercReducaoAliquotaIbsUf { get => percReducaoAliquotaIbsUf; set { if (Equals(percReducaoAliquotaIbsUf, value)) return; percReducaoAliquotaIbsUf = value; OnPropertyChanged(nameof(PercReducaoAliquotaIbsUf)); } }
			/// <summary>Alíquota efetiva na apuração</summary>
			[Mapping(Name = "pIBSEfetivaUf", MaximumDecimalPlaces = 4)] public decimal? AliquotaEfetivaIbsUf { get => aliquotaEfetivaIbsUf; set { if (Equals(aliquotaEfetivaIbsUf, value)) return; aliquotaEfetivaIbsUf = value; OnPropertyChanged(nameof(AliquotaEfetivaIbsUf)); } }
			/// <summary>Cálculo do valor do IBS UF efetivo na apuração</summary>
			[Mapping(Name = "vIBSEfetivaUf")] public decimal? ValorIbsUf { get => valorIbsUf; set { if (Equals(valorIbsUf, value)) return; valorIbsUf = value; OnPropertyChanged(nameof(ValorIbsUf)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada</summary>
			[Mapping(Name = "pIBSMun")] public decimal? AliquotaIbsMunicipio { get => aliquotaIbsMunicipio; set { if (Equals(aliquotaIbsMunicipio, value)) return; aliquotaIbsMunicipio = value; OnPropertyChanged(nameof(AliquotaIbsMunicipio)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada</summary>
			[Mapping(Name = "pDif")] public decimal? PercDiferimentoIbsMunicipio { get => percDiferimentoIbsMunicipio; set { if (Equals(percDiferimentoIbsMunicipio, value)) return; percDiferimentoIbsMunicipio = value; OnPropertyChanged(nameof(PercDiferimentoIbsMunicipio)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada</summary>
			[Mapping(Name = "vDif")] public decimal? ValorDiferimentoIbsMunicipio { get => valorDiferimentoIbsMunicipio; set { if (Equals(valorDiferimentoIbsMunicipio, value)) return; valorDiferimentoIbsMunicipio = value; OnPropertyChanged(nameof(ValorDiferimentoIbsMunicipio)); } }
			/// <summary>Guarda devolução do tributo se informado em operação que não devolve, sem qualquer impacto em apuração, ou se por meio de despacho administrativo, ou mesmo se desconhecida.</summary>
			[Mapping(Name = "vDevTrib")] public decimal? ValorDevolucaoTributoIbsMunicipio { get => valorDevolucaoTributoIbsMunicipio; set { if (Equals(valorDevolucaoTributoIbsMunicipio, value)) return; valorDevolucaoTributoIbsMunicipio = value; OnPropertyChanged(nameof(ValorDevolucaoTributoIbsMunicipio)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória</summary>
			[Mapping(Name = "vIBSReducao")] public decimal? PercReducaoAliquotaIbsMunicipio { get => percReducaoAliquotaIbsMunicipio; set { if (Equals(percReducaoAliquotaIbsMunicipio, value)) return; percReducaoAliquotaIbsMunicipio = value; OnPropertyChanged(nameof(PercReducaoAliquotaIbsMunicipio)); } }
			/// <summary>Alíquota efetiva na apuração</summary>
			[Mapping(Name = "pIBSEfetivaMun", MaximumDecimalPlaces = 4)] public decimal? AliquotaEfetivaIbsMunicipio { get => aliquotaEfetivaIbsMunicipio; set { if (Equals(aliquotaEfetivaIbsMunicipio, value)) return; aliquotaEfetivaIbsMunicipio = value; OnPropertyChanged(nameof(AliquotaEfetivaIbsMunicipio)); } }
			/// <summary>Cálculo do valor do IBS Municipio efetivo na apuração</summary>
			[Mapping(Name = "vIBSEfetivaMun")] public decimal? ValorIbsMunicipio { get => valorIbsMunicipio; set { if (Equals(valorIbsMunicipio, value)) return; valorIbsMunicipio = value; OnPropertyChanged(nameof(ValorIbsMunicipio)); } }
			/// <summary>Cálculo do valor do IBS total efetivo na apuração</summary>
			[Mapping(Name = "vIBSEfetivaTotal")] public decimal? ValorIbs { get => valorIbs; set { if (Equals(valorIbs, value)) return; valorIbs = value; OnPropertyChanged(nameof(ValorIbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "pCBS")] public decimal? AliquotaCbs { get => aliquotaCbs; set { if (Equals(aliquotaCbs, value)) return; aliquotaCbs = value; OnPropertyChanged(nameof(AliquotaCbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "pDif")] public decimal? PercDiferimentoCbs { get => percDiferimentoCbs; set { if (Equals(percDiferimentoCbs, value)) return; percDiferimentoCbs = value; OnPropertyChanged(nameof(PercDiferimentoCbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "vCBSDif")] public decimal? ValorDiferimentoCbs { get => valorDiferimentoCbs; set { if (Equals(valorDiferimentoCbs, value)) return; valorDiferimentoCbs = value; OnPropertyChanged(nameof(ValorDiferimentoCbs)); } }
			/// <summary>Guarda devolução do tributo se informado em operação que não devolve, sem qualquer impacto em apuração, ou se por meio de despacho administrativo, ou mesmo se desconhecida. </summary>
			[Mapping(Name = "vDevTrib")] public decimal? ValorDevolucaoTributoCbs { get => valorDevolucaoTributoCbs; set { if (Equals(valorDevolucaoTributoCbs, value)) return; valorDevolucaoTributoCbs = value; OnPropertyChanged(nameof(ValorDevolucaoTributoCbs)); } }
			/// <summary>Poderá ser informado sem qualquer valor jurídico e sem influência na apuração, desde que seja informado nos dados parciais enviados pela liquidante ou companhia em base estimada, e que a redução seja obrigatória </summary>
			[Mapping(Name = "vCBSReducao")] public decimal? PercReducaoAliquotaCbs { get => percReducaoAliquotaCbs; set { if (Equals(percReducaoAliquotaCbs, value)) return; percReducaoAliquotaCbs = value; OnPropertyChanged(nameof(PercReducaoAliquotaCbs)); } }
			/// <summary>Alíquota efetiva na apuração</summary>
			[Mapping(Name = "pCBSEfetiva", MaximumDecimalPlaces = 4)] public decimal? AliquotaEfetivaCbs { get => aliquotaEfetivaCbs; set { if (Equals(aliquotaEfetivaCbs, value)) return; aliquotaEfetivaCbs = value; OnPropertyChanged(nameof(AliquotaEfetivaCbs)); } }
			/// <summary>Cálculo do valor do CBS efetivo na apuração</summary>
			[Mapping(Name = "vCBSEfetiva")] public decimal? ValorCbs { get => valorCbs; set { if (Equals(valorCbs, value)) return; valorCbs = value; OnPropertyChanged(nameof(ValorCbs)); } }
			/// <summary>Código conforme tabela referente aos aos créditos presumidos de IBS e CBS na Zona Franca de Manaus e Áreas de Livre Comércio, ou seja, somente aqueles previstos no artigo 450 do PLP 68/24 – PC  (tabela já existente nos sistema dos Contribuintes)</summary>
			[Mapping(Name = "cCredPres", MaximumLength = 2)] public string CodigoCredPresOper { get => codigoCredPresOper; set { if (string.Equals(codigoCredPresOper, value, StringComparison.Ordinal)) return; codigoCredPresOper = value; OnPropertyChanged(nameof(CodigoCredPresOper)); } }
			/// <summary>A BC é a base original, sem zerar IBS, só CBS na Zona Franca, se for o caso.</summary>
			[Mapping(Name = "vBCCredPres", MaximumDecimalPlaces = 2)] public decimal? ValorBcCredPresOper { get => valorBcCredPresOper; set { if (Equals(valorBcCredPresOper, value)) return; valorBcCredPresOper = value; OnPropertyChanged(nameof(ValorBcCredPresOper)); } }
			/// <summary>Guarda só se informado pela Liquidante</summary>
			[Mapping(Name = "pCredPresIBS")] public decimal? PercCredPresIbs { get => percCredPresIbs; set { if (Equals(percCredPresIbs, value)) return; percCredPresIbs = value; OnPropertyChanged(nameof(PercCredPresIbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresIBS")] public decimal? ValorCredPresIbs { get => valorCredPresIbs; set { if (Equals(valorCredPresIbs, value)) return; valorCredPresIbs = value; OnPropertyChanged(nameof(ValorCredPresIbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresCondSusIBS")] public decimal? ValorCredPresCondSusIbs { get => valorCredPresCondSusIbs; set { if (Equals(valorCredPresCondSusIbs, value)) return; valorCredPresCondSusIbs = value; OnPropertyChanged(nameof(ValorCredPresCondSusIbs)); } }
			/// <summary>Guarda só se informado pela Liquidante</summary>
			[Mapping(Name = "pCredPresCBS")] public decimal? PercCredPresCbs { get => percCredPresCbs; set { if (Equals(percCredPresCbs, value)) return; percCredPresCbs = value; OnPropertyChanged(nameof(PercCredPresCbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresCBS")] public decimal? ValorCredPresCbs { get => valorCredPresCbs; set { if (Equals(valorCredPresCbs, value)) return; valorCredPresCbs = value; OnPropertyChanged(nameof(ValorCredPresCbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCredPresCondSusCBS")] public decimal? ValorCredPresCondSusCbs { get => valorCredPresCondSusCbs; set { if (Equals(valorCredPresCondSusCbs, value)) return; valorCredPresCondSusCbs = value; OnPropertyChanged(nameof(ValorCredPresCondSusCbs)); } }

			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "qBCMono", MaximumDecimalPlaces =4)] public decimal? QBcMonofasia { get => qBcMonofasia; set { if (Equals(qBcMonofasia, value)) return; qBcMonofasia = value; OnPropertyChanged(nameof(QBcMonofasia)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemIBS", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemIbs { get => aliquotaAdRemIbs; set { if (Equals(aliquotaAdRemIbs, value)) return; aliquotaAdRemIbs = value; OnPropertyChanged(nameof(AliquotaAdRemIbs)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemCBS", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemCbs { get => aliquotaAdRemCbs; set { if (Equals(aliquotaAdRemCbs, value)) return; aliquotaAdRemCbs = value; OnPropertyChanged(nameof(AliquotaAdRemCbs)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSMono")] public decimal? ValorIbsMonofasico { get => valorIbsMonofasico; set { if (Equals(valorIbsMonofasico, value)) return; valorIbsMonofasico = value; OnPropertyChanged(nameof(ValorIbsMonofasico)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSMono")] public decimal? ValorCbsMonofasica { get => valorCbsMonofasica; set { if (Equals(valorCbsMonofasica, value)) return; valorCbsMonofasica = value; OnPropertyChanged(nameof(ValorCbsMonofasica)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "qBCMonoReten", MaximumDecimalPlaces = 4)] public decimal? QBcMonofasiaRetencao { get => qBcMonofasiaRetencao; set { if (Equals(qBcMonofasiaRetencao, value)) return; qBcMonofasiaRetencao = value; OnPropertyChanged(nameof(QBcMonofasiaRetencao)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemIBSReten", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemIbsRetencao { get => aliquotaAdRemIbsRetencao; set { if (Equals(aliquotaAdRemIbsRetencao, value)) return; aliquotaAdRemIbsRetencao = value; OnPropertyChanged(nameof(AliquotaAdRemIbsRetencao)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSMonoReten")] public decimal? ValorIbsMonofasicoRetencao { get => valorIbsMonofasicoRetencao; set { if (Equals(valorIbsMonofasicoRetencao, value)) return; valorIbsMonofasicoRetencao = value; OnPropertyChanged(nameof(ValorIbsMonofasicoRetencao)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemCBSReten", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemCbsRetencao { get => aliquotaAdRemCbsRetencao; set { if (Equals(aliquotaAdRemCbsRetencao, value)) return; aliquotaAdRemCbsRetencao = value; OnPropertyChanged(nameof(AliquotaAdRemCbsRetencao)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSMonoReten")] public decimal? ValorCbsMonofasicaRetencao { get => valorCbsMonofasicaRetencao; set { if (Equals(valorCbsMonofasicaRetencao, value)) return; valorCbsMonofasicaRetencao = value; OnPropertyChanged(nameof(ValorCbsMonofasicaRetencao)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "qBCMonoRet", MaximumDecimalPlaces = 4)] public decimal? QBcMonofasiaRetida { get => qBcMonofasiaRetida; set { if (Equals(qBcMonofasiaRetida, value)) return; qBcMonofasiaRetida = value; OnPropertyChanged(nameof(QBcMonofasiaRetida)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemIBSRet", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemIbsRetida { get => aliquotaAdRemIbsRetida; set { if (Equals(aliquotaAdRemIbsRetida, value)) return; aliquotaAdRemIbsRetida = value; OnPropertyChanged(nameof(AliquotaAdRemIbsRetida)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSMonoRet")] public decimal? ValorIbsMonofasicoRetido { get => valorIbsMonofasicoRetido; set { if (Equals(valorIbsMonofasicoRetido, value)) return; valorIbsMonofasicoRetido = value; OnPropertyChanged(nameof(ValorIbsMonofasicoRetido)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "adRemCBSRet", MaximumDecimalPlaces = 4)] public decimal? AliquotaAdRemCbsRetida { get => aliquotaAdRemCbsRetida; set { if (Equals(aliquotaAdRemCbsRetida, value)) return; aliquotaAdRemCbsRetida = value; OnPropertyChanged(nameof(AliquotaAdRemCbsRetida)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSMonoRet")] public decimal? ValorCbsMonofasicaRetida { get => valorCbsMonofasicaRetida; set { if (Equals(valorCbsMonofasicaRetida, value)) return; valorCbsMonofasicaRetida = value; OnPropertyChanged(nameof(ValorCbsMonofasicaRetida)); } }

			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "pDifIBS", MaximumDecimalPlaces = 4)] public decimal? PercDiferimentoIbsMonofasia { get => percDiferimentoIbsMonofasia; set { if (Equals(percDiferimentoIbsMonofasia, value)) return; percDiferimentoIbsMonofasia = value; OnPropertyChanged(nameof(PercDiferimentoIbsMonofasia)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vIBSDif")] public decimal? ValorIbsMonofasicoDiferido { get => valorIbsMonofasicoDiferido; set { if (Equals(valorIbsMonofasicoDiferido, value)) return; valorIbsMonofasicoDiferido = value; OnPropertyChanged(nameof(ValorIbsMonofasicoDiferido)); } }
			/// <summary>Guarda informação se houver</summary>
			[Mapping(Name = "pDifCBS", MaximumDecimalPlaces = 4)] public decimal? PercDiferimentoCbsMonofasia { get => percDiferimentoCbsMonofasia; set { if (Equals(percDiferimentoCbsMonofasia, value)) return; percDiferimentoCbsMonofasia = value; OnPropertyChanged(nameof(PercDiferimentoCbsMonofasia)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vCBSDif")] public decimal? ValorCbsMonofasicaDiferida { get => valorCbsMonofasicaDiferida; set { if (Equals(valorCbsMonofasicaDiferida, value)) return; valorCbsMonofasicaDiferida = value; OnPropertyChanged(nameof(ValorCbsMonofasicaDiferida)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vTotIBSMonoItem")] public decimal? ValorTotalIbsMonofasicoItem { get => valorTotalIbsMonofasicoItem; set { if (Equals(valorTotalIbsMonofasicoItem, value)) return; valorTotalIbsMonofasicoItem = value; OnPropertyChanged(nameof(ValorTotalIbsMonofasicoItem)); } }
			/// <summary>Pelo sistema</summary>
			[Mapping(Name = "vTotCBSMonoItem")] public decimal? ValorTotalCbsMonofasicaItem { get => valorTotalCbsMonofasicaItem; set { if (Equals(valorTotalCbsMonofasicaItem, value)) return; valorTotalCbsMonofasicaItem = value; OnPropertyChanged(nameof(ValorTotalCbsMonofasicaItem)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "vIBSTransf")] public decimal? ValorIbsTransferido { get => valorIbsTransferido; set { if (Equals(valorIbsTransferido, value)) return; valorIbsTransferido = value; OnPropertyChanged(nameof(ValorIbsTransferido)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "vCBSTransf")] public decimal? ValorCbsTransferido { get => valorCbsTransferido; set { if (Equals(valorCbsTransferido, value)) return; valorCbsTransferido = value; OnPropertyChanged(nameof(ValorCbsTransferido)); } }

			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "comp", MaximumLength = 6)] public string CompetApurCredPresIbsZfm { get => competApurCredPresIbsZfm; set { if (string.Equals(competApurCredPresIbsZfm, value, StringComparison.Ordinal)) return; competApurCredPresIbsZfm = value; OnPropertyChanged(nameof(CompetApurCredPresIbsZfm)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "tpCredPres", MaximumLength = 1)] public string TipoCredPresIbsZfm { get => tipoCredPresIbsZfm; set { if (string.Equals(tipoCredPresIbsZfm, value, StringComparison.Ordinal)) return; tipoCredPresIbsZfm = value; OnPropertyChanged(nameof(TipoCredPresIbsZfm)); } }
			/// <summary>Guarda se informado pelas empresas</summary>
			[Mapping(Name = "vCredPres", MaximumDecimalPlaces = 2)] public decimal? ValorCredPresIbsZfm { get => valorCredPresIbsZfm; set { if (Equals(valorCredPresIbsZfm, value)) return; valorCredPresIbsZfm = value; OnPropertyChanged(nameof(ValorCredPresIbsZfm)); } }

			/// <summary>
			/// Null means no CST is set for the regular IBS/CBS group.
			/// </summary>
			[Mapping(Name = "idCst")] public int? IdCstRegularIbsCbs { get => idCstRegularIbsCbs; set { if (Equals(idCstRegularIbsCbs, value)) return; idCstRegularIbsCbs = value; OnPropertyChanged(nameof(IdCstRegularIbsCbs)); } }
			/// <summary>
			/// The mapping name starts with a capital I, unlike its neighbours. It is mapped
			/// exactly as spelled.
			/// </summary>
			[Mapping(Name = "IdClassTrib")] public int? IdClassTribRegularIbsCbs { get => idClassTribRegularIbsCbs; set { if (Equals(idClassTribRegularIbsCbs, value)) return; idClassTribRegularIbsCbs = value; OnPropertyChanged(nameof(IdClassTribRegularIbsCbs)); } }
			/// <summary>
			/// Rates in this group keep up to four decimal places, for example 17.7500. The
			/// matching value fields set no decimal limit here.
			/// </summary>
			[Mapping(Name = "pIBSUF", MaximumDecimalPlaces = 4)] public decimal? AliquotaRegularIbsUf { get => aliquotaRegularIbsUf; set { if (Equals(aliquotaRegularIbsUf, value)) return; aliquotaRegularIbsUf = value; OnPropertyChanged(nameof(AliquotaRegularIbsUf)); } }
			/// <summary>
			/// Value paired with AliquotaRegularIbsUf. No rounding limit is declared on it.
			/// </summary>
			[Mapping(Name = "vIBSUF")] public decimal? ValorRegularIbsUf { get => valorRegularIbsUf; set { if (Equals(valorRegularIbsUf, value)) return; valorRegularIbsUf = value; OnPropertyChanged(nameof(ValorRegularIbsUf)); } }
			/// <summary>
			/// The name pIBSMun is also carried by AliquotaIbsMunicipio above. Keep both in mind
			/// when changing either mapping.
			/// </summary>
			[Mapping(Name = "pIBSMun", MaximumDecimalPlaces = 4)] public decimal? AliquotaRegularIbsMunicipio { get => aliquotaRegularIbsMunicipio; set { if (Equals(aliquotaRegularIbsMunicipio, value)) return; aliquotaRegularIbsMunicipio = value; OnPropertyChanged(nameof(AliquotaRegularIbsMunicipio)); } }
			/// <summary>
			/// Value paired with AliquotaRegularIbsMunicipio. No rounding limit is declared on it.
			/// </summary>
			[Mapping(Name = "vIBSMun")] public decimal? ValorRegularIbsMunicipio { get => valorRegularIbsMunicipio; set { if (Equals(valorRegularIbsMunicipio, value)) return; valorRegularIbsMunicipio = value; OnPropertyChanged(nameof(ValorRegularIbsMunicipio)); } }
			/// <summary>
			/// The name pCBS is also carried by AliquotaCbs above. The two properties share the
			/// mapped name but hold separate fields.
			/// </summary>
			[Mapping(Name = "pCBS", MaximumDecimalPlaces = 4)] public decimal? AliquotaRegularCbs { get => aliquotaRegularCbs; set { if (Equals(aliquotaRegularCbs, value)) return; aliquotaRegularCbs = value; OnPropertyChanged(nameof(AliquotaRegularCbs)); } }
			/// <summary>
			/// Value paired with AliquotaRegularCbs. No rounding limit is declared on it.
			/// </summary>
			[Mapping(Name = "vCBS")] public decimal? ValorRegularCbs { get => valorRegularCbs; set { if (Equals(valorRegularCbs, value)) return; valorRegularCbs = value; OnPropertyChanged(nameof(ValorRegularCbs)); } }

			/// <summary>Peso do item em quilos. Calculado a partir da unidade de medida.</summary>
			public decimal PesoEmKg => decimal.Round(this.Quantidade * (this.UnidadeDeMedida.FatorDeConversaoParaKg ?? decimal.Zero), 0);

			/// <summary>
			/// No mapping name is given, unlike the other inverted links in this class, which name
			/// their key.
			/// </summary>
			[Mapping(Inverted = true)]
			public NotaFiscalDeSaidaBO Nota
			{
				// Plain read with no lazy lookup, unlike the two properties below. The note is
				// only whatever was assigned through the setter.
				get => nota;
				// The setter is internal, so only code in this assembly can attach an item to a
				// note or move it to another.
				internal set
				{
					// Uses object.Equals, so assigning the same note again, or one that Equals
					// considers equal, raises no change events.
					if (Equals(nota, value)) return;
					// The field is replaced before any event fires, so handlers already see the
					// new note.
					nota = value;
					// Listeners of ItemDeConfirmacaoDeEntrega are told to re-read it whenever the
					// owning note changes, so its value is treated as following Nota. Without this
					// they would keep showing the value from the previous note.
					OnPropertyChanged(nameof(ItemDeConfirmacaoDeEntrega));
					// Nota itself is announced last, after the property that follows it.
					OnPropertyChanged(nameof(Nota));
				}
			}
			/// <summary>
			/// Read-only here: the link is set through idItem, and the object is fetched on demand.
			/// </summary>
			[Mapping(Name = "itemEstId", Inverted = true)]
            public ItemDeEstoqueBO ItemDeEstoque
            {
                // This getter can query the repository and can throw. Avoid reading it where a
                // failure or a query is not expected, such as in display bindings.
                get
                {
                    // The id is checked before the cache. Clearing idItem makes the getter return
                    // null even while an instance is still cached.
                    if (!this.idItem.HasValue) return null;
                    // Once an instance is cached it is returned as is, whatever idItem holds now.
                    // The repository is queried only while nothing is cached.
                    if (itemDeEstoque != null) return itemDeEstoque;
                    // Lazy load on first read, so a getter call can reach the repository. At most
                    // one successful query is made per item instance.
                    this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItem.Value);
                    // An id that the repository cannot resolve throws instead of returning null. A
                    // null from this getter therefore only means that no id is set. The field is
                    // already null at this point, so the next read queries again.
                    if (this.itemDeEstoque == null) throw new Exception($"Item de estoque {this.idItem} não encontrado!");
                    // The loaded item keeps its own repository if it has one. Otherwise it takes
                    // this item's repository, so its own lazy lookups have a source.
                    this.itemDeEstoque.Repositorio = this.itemDeEstoque.Repositorio ?? this.repositorio;
                    // Returns the field that now holds the loaded item, the same instance every
                    // later read will get.
                    return itemDeEstoque;
                }
            }
            /// <summary>
            /// Read-only: the contract is reached through idContratoDeVendaDeGraos and loaded on
            /// first access.
            /// </summary>
            [Mapping(Name = "cvgPPCtrId", Inverted = true)]
            public ContratoDeVendaDeGraosBO ContratoDeVendaDeGraos
            {
                // Same lazy pattern as ItemDeEstoque: null without an id, cached after the first
                // load, exception when the id is not found.
                get
                {
                    // Without an id this returns null and never touches the repository or the
                    // cache.
                    if (!this.idContratoDeVendaDeGraos.HasValue) return null;
                    // The cached contract wins even if idContratoDeVendaDeGraos has since been
                    // changed to another value.
                    if (contratoDeVendaDeGraos != null) return contratoDeVendaDeGraos;
                    // First read loads the contract through the repository, so reading this
                    // property may cost a query.
                    this.contratoDeVendaDeGraos = this.repositorio.ContratosDeVendaDeGraos.Consulta(this.idContratoDeVendaDeGraos.Value);
                    // A set id with no matching contract fails loudly here. Callers that only need
                    // to know whether a contract is linked should test the id rather than read
                    // this property.
                    if (this.contratoDeVendaDeGraos == null) throw new Exception($"Contrato de venda {this.idContratoDeVendaDeGraos} não encontrado!");
                    // The contract inherits this item's repository only when it has none of its
                    // own.
                    this.contratoDeVendaDeGraos.Repositorio = this.contratoDeVendaDeGraos.Repositorio ?? this.repositorio;
                    // Returns the cached instance, so later reads share it and any change made to
                    // it.
                    return contratoDeVendaDeGraos;
                }
            }
        }
    }
}
