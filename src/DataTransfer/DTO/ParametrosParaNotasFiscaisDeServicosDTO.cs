using System.Collections.Generic;
using System;

namespace DataTransfer.DTO
{
	public class ParametrosParaNotasFiscaisDeServicosDTO
	{
		public DateTime? DataDeVencimento { get; set; }
		public List<FaturavelDTO> Faturaveis { get; set; }
		public object /*TODO */ IdCfop { get; set; }
		public int IdContaDeReceita { get; set; }
		public int IdEmpresa { get; set; }
		public object /*TODO */ IdModeloDeDocumento { get; set; }
		public object /*TODO */ IdMunicipioDePrestacao { get; set; }
		public object /*TODO */ IdServicoISS { get; set; }
		public int? IdUnidadeDeNegocio { get; set; }
		public IEnumerable<int> IdsFaturaveis { get; set; }
		public string ModoDeDescricaoDosServicos { get; set; }
		public object /*TODO */ NaturezaTributacaoMunicipal { get; set; }
		public PreferenciasDTO Preferencias { get; set; }

		public class PreferenciasDTO
		{
			public bool IsConsolidarNotasDoMesmoSacado { get; set; }
			public bool IsEditarNotas { get; set; }
		}
	}
}
