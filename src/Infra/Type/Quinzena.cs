using System;

namespace Infra.Type
{
	/// <summary>Uma quinzena de um mês: a 1ª vai do dia 1 ao 15, a 2ª do dia 16 ao último dia do mês.</summary>
	public class Quinzena
	{
		private static readonly string[] NomesDosMeses =
		{
			"janeiro", "fevereiro", "março", "abril", "maio", "junho",
			"julho", "agosto", "setembro", "outubro", "novembro", "dezembro"
		};

		public Quinzena(int ano, int mes, int numero)
		{
			Ano = ano;
			Mes = mes;
			Numero = numero;
		}

		/// <summary>A quinzena em que cai a data.</summary>
		public Quinzena(DateTime data) : this(data.Year, data.Month, data.Day <= 15 ? 1 : 2)
		{
		}

		public int Ano { get; private set; }

		public int Mes { get; private set; }

		/// <summary>1 ou 2.</summary>
		public int Numero { get; private set; }

		public DateTime DataInicial
		{
			get { return new DateTime(Ano, Mes, Numero == 1 ? 1 : 16); }
		}

		public DateTime DataFinal
		{
			get { return new DateTime(Ano, Mes, Numero == 1 ? 15 : DateTime.DaysInMonth(Ano, Mes)); }
		}

		/// <summary>Ex.: "1ª quinzena de março/2024".</summary>
		public string Descricao
		{
			get { return string.Format("{0}ª quinzena de {1}/{2:0000}", Numero, NomesDosMeses[Mes - 1], Ano); }
		}

		/// <summary>AAAAMMQ (ex.: 2024 03 1 = 2024031): cresce com o tempo, serve para ordenar e comparar.</summary>
		public int ToInteger
		{
			get { return Ano * 1000 + Mes * 10 + Numero; }
		}

		public Quinzena Clona()
		{
			return new Quinzena(Ano, Mes, Numero);
		}

		/// <summary>Avança (ou recua, se negativo) esta quinzena de <paramref name="quinzenas"/> quinzenas.</summary>
		public void Incrementa(int quinzenas)
		{
			var indice = (Ano * 12 + (Mes - 1)) * 2 + (Numero - 1) + quinzenas;
			Numero = indice % 2 + 1;
			var meses = indice / 2;
			Mes = meses % 12 + 1;
			Ano = meses / 12;
		}

		public bool MaiorQue(Quinzena outra)
		{
			return ToInteger > outra.ToInteger;
		}

		public bool MaiorOuIgualA(Quinzena outra)
		{
			return ToInteger >= outra.ToInteger;
		}

		public override string ToString()
		{
			return Descricao;
		}
	}
}
