using System;

namespace Infra.TypeExtension
{
	/// <summary>Um mês de um ano, que avança ou recua de meses em meses.</summary>
	public class MyMonthAndYear
	{
		public MyMonthAndYear(int month, int year)
		{
			var primeiroDia = new DateTime(year, month, 1);
			Month = primeiroDia.Month;
			Year = primeiroDia.Year;
		}

		public int Month { get; private set; }

		public int Year { get; private set; }

		/// <summary>Avança (ou recua, se negativo) este mês/ano de <paramref name="months"/> meses.</summary>
		public void AddMonths(int months)
		{
			var primeiroDia = new DateTime(Year, Month, 1).AddMonths(months);
			Month = primeiroDia.Month;
			Year = primeiroDia.Year;
		}
	}
}
