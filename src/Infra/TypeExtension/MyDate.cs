using System;
using System.Globalization;

namespace Infra.TypeExtension
{
	/// <summary>
	/// Cálculos de datas de vencimento: último dia do mês, dias úteis (sábados, domingos e feriados nacionais/bancários
	/// não são úteis) e leitura de datas digitadas.
	/// </summary>
	public class MyDate
	{
		private static readonly string[] FormatosAceitos =
		{
			"dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss", "dd/MM/yy", "d/M/yy",
			"dd-MM-yyyy", "dd.MM.yyyy", "ddMMyyyy", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyyMMdd"
		};

		/// <summary>O último dia do mês/ano.</summary>
		public static DateTime UltimoDiaDoMes(int mes, int ano)
		{
			return new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes));
		}

		/// <summary>O último dia útil do mês/ano.</summary>
		public static DateTime UltimoDiaUtilDoMes(int mes, int ano)
		{
			return DiaUtilAnterior(UltimoDiaDoMes(mes, ano));
		}

		/// <summary>O dia <paramref name="dia"/> do mês/ano; se o mês tem menos dias, o último dia do mês.</summary>
		public static DateTime GetNewDate(int dia, int mes, int ano)
		{
			var ultimoDia = DateTime.DaysInMonth(ano, mes);
			return new DateTime(ano, mes, Math.Max(1, Math.Min(dia, ultimoDia)));
		}

		/// <summary>A própria data, se for dia útil; senão o primeiro dia útil depois dela.</summary>
		public static DateTime ProximoDiaUtil(DateTime data)
		{
			var dia = data;
			while (!EDiaUtil(dia)) dia = dia.AddDays(1);
			return dia;
		}

		/// <summary>A própria data, se for dia útil; senão o último dia útil antes dela.</summary>
		public static DateTime DiaUtilAnterior(DateTime data)
		{
			var dia = data;
			while (!EDiaUtil(dia)) dia = dia.AddDays(-1);
			return dia;
		}

		/// <summary>
		/// Data do texto, nos formatos dd/MM/yyyy, d/M/yyyy, dd/MM/yy, ddMMyyyy, yyyy-MM-dd, yyyyMMdd (com ou sem hora);
		/// DateTime.MinValue quando o texto é vazio ou não é uma data.
		/// </summary>
		public static DateTime FormatAndParse(string texto)
		{
			if (string.IsNullOrWhiteSpace(texto)) return DateTime.MinValue;
			DateTime data;
			if (DateTime.TryParseExact(texto.Trim(), FormatosAceitos, CultureInfo.GetCultureInfo("pt-BR"), DateTimeStyles.None, out data))
				return data;
			return DateTime.MinValue;
		}

		/// <summary>Verdadeiro quando a data não é sábado, domingo nem feriado.</summary>
		public bool IsDiaUtil(DateTime data)
		{
			return EDiaUtil(data);
		}

		/// <summary>O <paramref name="numeroDoDiaUtil"/>-ésimo dia útil do mês/ano (1 = primeiro dia útil); pode passar do mês.</summary>
		public DateTime DiaUtil(int numeroDoDiaUtil, int mes, int ano)
		{
			var dia = ProximoDiaUtil(new DateTime(ano, mes, 1));
			for (var i = 1; i < numeroDoDiaUtil; i++)
				dia = ProximoDiaUtil(dia.AddDays(1));
			return dia;
		}

		/// <summary>A data somada de <paramref name="diasUteis"/> dias úteis (negativo volta no tempo).</summary>
		public DateTime AdicionaDiasUteis(DateTime data, int diasUteis)
		{
			var dia = data;
			var passo = diasUteis < 0 ? -1 : 1;
			for (var restantes = Math.Abs(diasUteis); restantes > 0;)
			{
				dia = dia.AddDays(passo);
				if (EDiaUtil(dia)) restantes--;
			}
			return dia;
		}

		private static bool EDiaUtil(DateTime data)
		{
			return data.DayOfWeek != DayOfWeek.Saturday && data.DayOfWeek != DayOfWeek.Sunday && !EFeriado(data.Date);
		}

		/// <summary>Feriados nacionais e os dias em que os bancos não abrem (Carnaval, Sexta-feira Santa, Corpus Christi).</summary>
		private static bool EFeriado(DateTime data)
		{
			switch (data.Month * 100 + data.Day)
			{
				case 101:  // Confraternização Universal
				case 421:  // Tiradentes
				case 501:  // Dia do Trabalho
				case 907:  // Independência
				case 1012: // Nossa Senhora Aparecida
				case 1102: // Finados
				case 1115: // Proclamação da República
				case 1225: // Natal
					return true;
				case 1120: // Dia Nacional de Zumbi e da Consciência Negra (Lei 14.759/2023)
					return data.Year >= 2024;
			}

			var pascoa = DomingoDePascoa(data.Year);
			return data == pascoa.AddDays(-48)   // segunda-feira de Carnaval
				|| data == pascoa.AddDays(-47)   // terça-feira de Carnaval
				|| data == pascoa.AddDays(-2)    // Sexta-feira Santa
				|| data == pascoa.AddDays(60);   // Corpus Christi
		}

		/// <summary>Domingo de Páscoa (algoritmo de Meeus/Jones/Butcher, calendário gregoriano).</summary>
		private static DateTime DomingoDePascoa(int ano)
		{
			int a = ano % 19, b = ano / 100, c = ano % 100, d = b / 4, e = b % 4;
			int f = (b + 8) / 25, g = (b - f + 1) / 3, h = (19 * a + b - d - g + 15) % 30;
			int i = c / 4, k = c % 4, l = (32 + 2 * e + 2 * i - h - k) % 7;
			int m = (a + 11 * h + 22 * l) / 451;
			int mes = (h + l - 7 * m + 114) / 31, dia = (h + l - 7 * m + 114) % 31 + 1;
			return new DateTime(ano, mes, dia);
		}
	}
}
