/*
 * Pairs a list of farms, as GenericoVO values, with rain gauges. Each gauge holds a farm name and
 * a nullable int NomeDaFazendaKey.
 */
using System.Collections.Generic;
using Constants.VO;

namespace DataTransfer.DTO
{
	public class PluviometrosDTO
	{
		public List<GenericoVO> Fazendas { get; set; }
		public List<Pluviometro> Pluviometros { get; set; }

		public class Pluviometro
		{
			public string NomeDaFazenda { get; set; }
			public int? NomeDaFazendaKey { get; set; }
		}
	}
}
