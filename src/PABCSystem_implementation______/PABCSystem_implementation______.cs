using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;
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
			return System.Convert.ToDouble(s.Replace('.', ','));
		}
		/// <summary>
		/// Yields each pair of neighbouring elements: 1,2,3 gives (1,2) and (2,3). A sequence with
		/// fewer than two elements yields nothing.
		/// </summary>
		public static IEnumerable<Tuple<T, T>> Pairwise<T>(this IEnumerable<T> original)
		{
			IEnumerator<T> mothenu = default;
			T g1 = default;
			T g2 = default;
			mothenu = original.GetEnumerator();
			if (mothenu.MoveNext())
			{
				g1 = mothenu.Current;
			}
			while (mothenu.MoveNext())
			{
				g2 = mothenu.Current;
				yield return Tuple.Create(g1, g2);
				g1 = mothenu.Current;
			}
		}
	}
}
