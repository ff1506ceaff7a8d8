/*
 * Extension helpers that wrap Char, Convert, StringBuilder, List and string.Join. They also
 * include iterators that walk a sequence in overlapping pairs or a 2-D array by column or by row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text;
using static PABCSystem.PABCSystem;

namespace PABCSystem_implementation______
{
	public static partial class PABCSystem_implementation______
	{
		public static bool IsDigit(this char s)
		{
			return System.Char.IsDigit(s);
		}
		
		public static bool IsLetter(this char s)
		{
			return System.Char.IsLetter(s);
		}
		
		public static System.Double ToReal(this string s)
		{
			// Uses the invariant culture, so "1.5" reads as one and a half under any machine
			// locale. Text that is not a number throws FormatException.
			return System.Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static IEnumerable<Tuple<T, T>> Pairwise<T>(this IEnumerable<T> original)
		{
			IEnumerator<T> enumerator = default;
			T g1 = default;
			T g2 = default;
			enumerator = original.GetEnumerator();
			// The first element only seeds g1, so [a,b,c] yields (a,b) then (b,c), and a sequence
			// with fewer than two elements yields nothing.
			if (enumerator.MoveNext())
			{
				g1 = enumerator.Current;
			}
			while (enumerator.MoveNext())
			{
				g2 = enumerator.Current;
				yield return Tuple.Create(g1, g2);
				// Moves the current element into the left slot for the next pair.
				g1 = enumerator.Current;
			}
		}
		
		/// <summary>
		/// The elements of a 2-D array column by column: a[0,0], a[1,0], ..., then a[0,1], ...
		/// </summary>
		public static IEnumerable<T> ElementsByCol<T>(this T[,] a)
		{
			for (var j = 0; j < a.GetLength(1); j++)
				for (var i = 0; i < a.GetLength(0); i++)
					yield return a[i, j];
		}
		
		/// <summary>
		/// The elements of a 2-D array row by row: a[0,0], a[0,1], ..., then a[1,0], ...
		/// </summary>
		public static IEnumerable<T> ElementsByRow<T>(this T[,] a)
		{
			for (var i = 0; i < a.GetLength(0); i++)
				for (var j = 0; j < a.GetLength(1); j++)
					yield return a[i, j];
		}
		
		public static void Append(ref StringBuilder sb, string s) => sb.Append(s);
		
		public static void Add<T>(List<T> l, T item) => l.Add(item);
		
		public static string JoinIntoString<T>(this IEnumerable<T> items, string separator) => string.Join(separator, items);
	}
}
