/*
 * Runs the selection sort in __default.__default, both through its Main, which prints a fixed
 * array before and after sorting, and directly on arrays of BigInteger. Console.Out is redirected,
 * so the test shares the "Console" collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using Xunit;

namespace Games.Tests
{
    [Collection("Console")]
    public class SelectionSortTests
    {
        [Fact]
        public void MainPrintsTheArrayBeforeAndAfterSorting()
        {
            var output = new StringWriter();
            var old = Console.Out;
            Console.SetOut(output);
            try { __default.__default.Main(); }
            finally { Console.SetOut(old); }
            // The expected text uses "\n" endings on every platform, not Environment.NewLine.
            Assert.Equal("A = 4, 8, 8, 3, 5, 10, 9, 9, 4, 7\nA = 3, 4, 4, 5, 7, 8, 8, 9, 9, 10\n", output.ToString());
        }

        [Fact]
        public void SortsWithRepeatsAndLeavesShortArraysAsTheyWere()
        {
            // Negative values and repeats must sort in place, ascending.
            var a = new BigInteger[] { 5, -1, 5, 0, -1, 3 };
            __default.__default.selectionSort(a);
            Assert.Equal(new BigInteger[] { -1, -1, 0, 3, 5, 5 }, a);

            // Arrays of length zero and one must come back unchanged.
            var empty = new BigInteger[0];
            __default.__default.selectionSort(empty);
            Assert.Empty(empty);

            var one = new BigInteger[] { 7 };
            __default.__default.selectionSort(one);
            Assert.Equal(new BigInteger[] { 7 }, one);
        }
    }
}
