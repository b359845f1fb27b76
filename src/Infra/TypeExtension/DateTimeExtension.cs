using System;

namespace Infra.TypeExtension
{
	public static class DateTimeExtension
	{
		/// <summary>
		/// A mesma data e hora marcada como UTC (DateTimeKind.Utc), sem mudar o relógio: assim a serialização dos DTOs
		/// não desloca a data pelo fuso horário de quem a lê.
		/// </summary>
		public static DateTime ToUtc(this DateTime data)
		{
			return data.Kind == DateTimeKind.Utc ? data : DateTime.SpecifyKind(data, DateTimeKind.Utc);
		}

		/// <summary>Como <see cref="ToUtc(DateTime)"/>; null continua null.</summary>
		public static DateTime? ToUtc(this DateTime? data)
		{
			return data.HasValue ? data.Value.ToUtc() : (DateTime?)null;
		}

		public static bool IsSabado(this DateTime data)
		{
			return data.DayOfWeek == DayOfWeek.Saturday;
		}

		public static bool IsDomingo(this DateTime data)
		{
			return data.DayOfWeek == DayOfWeek.Sunday;
		}

		/// <summary>Dias corridos de <paramref name="data"/> até <paramref name="outraData"/> (negativo se for anterior), sem contar as horas.</summary>
		public static int DiferencaEmDias(this DateTime data, DateTime outraData)
		{
			return (int)(outraData.Date - data.Date).TotalDays;
		}
	}
}
