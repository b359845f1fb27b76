/*
 * Immutable key made of three values, compared value by value with each type's default comparer,
 * so it can serve as a dictionary or grouping key.
 */
using System.Collections.Generic;

namespace Infra
{
	/// <summary>Chave composta de três valores, para dicionários e agrupamentos (igualdade pelos três valores).</summary>
	public class Tripla<T1, T2, T3>
	{
		public Tripla(T1 valor1, T2 valor2, T3 valor3)
		{
			Valor1 = valor1;
			Valor2 = valor2;
			Valor3 = valor3;
		}

		public T1 Valor1 { get; }

		public T2 Valor2 { get; }

		public T3 Valor3 { get; }

		public override bool Equals(object obj)
		{
			var outra = obj as Tripla<T1, T2, T3>;
			return outra != null
				&& EqualityComparer<T1>.Default.Equals(Valor1, outra.Valor1)
				&& EqualityComparer<T2>.Default.Equals(Valor2, outra.Valor2)
				&& EqualityComparer<T3>.Default.Equals(Valor3, outra.Valor3);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Hashes are folded in order: hashes 1, 2, 3 give 158400, while 3, 2, 1 give
				// 472032. unchecked lets the multiplications by 397 wrap around.
				var hash = EqualityComparer<T1>.Default.GetHashCode(Valor1);
				hash = (hash * 397) ^ EqualityComparer<T2>.Default.GetHashCode(Valor2);
				return (hash * 397) ^ EqualityComparer<T3>.Default.GetHashCode(Valor3);
			}
		}

		public override string ToString()
		{
			return "(" + Valor1 + ", " + Valor2 + ", " + Valor3 + ")";
		}
	}
}
