// Stand-in for PABCSystem.PABCSystem, the system unit of the PascalABC.NET runtime, which no
// package registry serves: only the members this project calls, written from their callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PABCSystem
{
    public static class PABCSystem
    {
        static readonly System.Random random = new System.Random();

        /// <summary>A number in [0, 1).</summary>
        public static double Random()
        {
            lock (random) return random.NextDouble();
        }

        /// <summary>A whole number in 0..n-1.</summary>
        public static int Random(int n)
        {
            lock (random) return random.Next(n);
        }

        public static double Exp(double x) => Math.Exp(x);

        /// <summary>The given items as a new array.</summary>
        public static T[] Arr<T>(params T[] items) => (T[])items.Clone();

        public static T[] ArrFill<T>(int count, T value) => Enumerable.Repeat(value, count).ToArray();

        public static void Sleep(int ms) => System.Threading.Thread.Sleep(ms);

        public static Dictionary<TKey, TValue> Dict<TKey, TValue>(params KeyValuePair<TKey, TValue>[] pairs) =>
            pairs.ToDictionary(p => p.Key, p => p.Value);

        /// <summary>a, a + 1, ..., b, both ends included; empty when b &lt; a.</summary>
        public static IEnumerable<int> Range(int a, int b) => Enumerable.Range(a, Math.Max(b - a + 1, 0));

        public static IEnumerable<string> ReadLines(string fname) => File.ReadLines(fname);

        public static void Writeln(object value) => Console.WriteLine(Convert.ToString(value, CultureInfo.InvariantCulture));
    }
}
