/*
 * Immutable key made of two values. Equals and GetHashCode both use the default comparer of T1 and
 * of T2, so two instances built from equal values find the same dictionary entry or group.
 */
using System.Collections.Generic;

namespace Infra
{
	/// <summary>Chave composta de dois valores, para dicionários e agrupamentos (igualdade pelos dois valores).</summary>
	public class Chave<T1, T2>
	{
		public Chave(T1 valor1, T2 valor2)
		{
			Valor1 = valor1;
			Valor2 = valor2;
		}

		public T1 Valor1 { get; }

		public T2 Valor2 { get; }

		public override bool Equals(object obj)
		{
			// Null, or an object of another type, makes Equals false.
			var outra = obj as Chave<T1, T2>;
			return outra != null
				&& EqualityComparer<T1>.Default.Equals(Valor1, outra.Valor1)
				&& EqualityComparer<T2>.Default.Equals(Valor2, outra.Valor2);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// 397 makes the order of the values matter: hashes 1 and 2 give 1*397 ^ 2 = 399,
				// while 2 and 1 give 794 ^ 1 = 795. unchecked lets the product wrap instead of
				// throwing.
				return (EqualityComparer<T1>.Default.GetHashCode(Valor1) * 397) ^ EqualityComparer<T2>.Default.GetHashCode(Valor2);
			}
		}

		public override string ToString()
		{
			return "(" + Valor1 + ", " + Valor2 + ")";
		}
	}
}
