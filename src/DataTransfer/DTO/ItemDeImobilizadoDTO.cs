/*
 * A flat record for one fixed asset. It covers acquisition, identification, depreciation,
 * ownership, and entry and exit invoice details. Componentes is a list of the same type, so an
 * asset can hold sub-assets to any depth, and IdItemPrincipal is a separate nullable key; nothing
 * here ties the two together. Non-nullable ints, decimals and dates default to 0 or
 * DateTime.MinValue, so only the nullable members can show that a value is absent.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public class ItemDeImobilizadoDTO
	{
		public string Adquirido { get; set; }
		public int AnoDeFabricacao { get; set; }
		public bool Ativo { get; set; }
		public string Capacidade { get; set; }
		public string Chassi { get; set; }
		public string Codigo { get; set; }
		public string CodigoDeFrota { get; set; }
		public int? CodigoNuntec { get; set; }
		/// <summary>
		/// Null until assigned. Each component is a full ItemDeImobilizadoDTO with its own
		/// Componentes list.
		/// </summary>
		public List<ItemDeImobilizadoDTO> Componentes { get; set; }
		public bool ConsomeCombustivel { get; set; }
		public string Cor { get; set; }
		public string CpfCnpj { get; set; }
		public DateTime? DataDaReforma { get; set; }
		/// <summary>
		/// DataDeAquisicao always holds a value, while the reform, entry and exit dates are
		/// optional and are not compared with it here.
		/// </summary>
		public DateTime DataDeAquisicao { get; set; }
		public DateTime? DataDeEntrada { get; set; }
		public DateTime? DataDeSaida { get; set; }
		public string Descricao { get; set; }
		public string DescricaoDetalhada { get; set; }
		public string Especialidade { get; set; }
		/// <summary>
		/// A free string; no set of allowed values is enforced here.
		/// </summary>
		public string FrequenciaDeDepreciacao { get; set; }
		public string Funcao { get; set; }
		public int Id { get; set; }
		public int IdCategoria { get; set; }
		public int? IdCentroDeCustoDepreciacao { get; set; }
		public int IdContaContabil { get; set; }
		public int? IdContaContabilDepreciacao { get; set; }
		public int IdEmpresa { get; set; }
		public int? IdFazenda { get; set; }
		public int? IdInscricaoEstadual { get; set; }
		public int? IdItemDeNotaFiscalDeFornecedor { get; set; }
		public int? IdItemPrincipal { get; set; }
		public int? IdProprietario { get; set; }
		public int IdUnidadeDeMedida { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		/// <summary>
		/// A non-nullable decimal, so an asset without a meter reads 0.
		/// </summary>
		public decimal LeituraHorimetro { get; set; }
		public string Localizacao { get; set; }
		public string Marca { get; set; }
		public string Modelo { get; set; }
		public string NumeroDeSerie { get; set; }
		/// <summary>
		/// Entry and exit invoice numbers are nullable ints, each with a matching series string
		/// further down.
		/// </summary>
		public int? NumeroNotaFiscalDeEntrada { get; set; }
		public int? NumeroNotaFiscalDeSaida { get; set; }
		public int? NumeroParcelasCiap { get; set; }
		public string Observacoes { get; set; }
		public string Placa { get; set; }
		public int? Potencia { get; set; }
		public decimal Quantidade { get; set; }
		public string RelacaoDePosse { get; set; }
		public string Renavam { get; set; }
		public string SerieNotaFiscalDeEntrada { get; set; }
		public string SerieNotaFiscalDeSaida { get; set; }
		public decimal? TaxaDeValorResidual { get; set; }
		public byte[] TimeStamp { get; set; }
		public string TipoDeContratacao { get; set; }
		public string TipoDeUso { get; set; }
		public string UnidadeDeTrabalho { get; set; }
		/// <summary>
		/// Stored as given; it is not derived here from ValorDeAquisicao, VidaUtil or
		/// TaxaDeValorResidual.
		/// </summary>
		public decimal ValorAtual { get; set; }
		public decimal ValorDeAquisicao { get; set; }
		public decimal? ValorDeMercado { get; set; }
		public int? VidaUtil { get; set; }
	}
}
