/*
 * Runs the same expressions through both parsers and expects identical values and errors. The
 * parsers include arithmetic, string concatenation, variables and the special literals. The file
 * also covers text splitting and bracket matching, and runs whole scripts through TextInterpreter1
 * with Console.Out redirected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ExprParser_Base;
using ExprParser_RPN;
using ExprParser_Recurcive;
using LineParser_Interpreter1;
using MiscTextManipulators;
using Xunit;

namespace Games.Tests
{
    public class ExpressionTests
    {
        /// <summary>
        /// Each name becomes one run of the theories that use this member as data.
        /// </summary>
        public static IEnumerable<object[]> Parsers()
        {
            yield return new object[] { "rpn" };
            yield return new object[] { "recursive" };
        }

        static ExprParserBase Parse(string parser, string text) =>
            parser == "rpn" ? (ExprParserBase)new RPNExprParser(text) : new RecurciveExprParser(text);

        [Theory]
        [MemberData(nameof(Parsers))]
        public void BothParsersGiveTheSameValues(string parser)
        {
            var vars = new Dictionary<string, object> { ["x"] = 4.0, ["s"] = "ab" };
            Assert.Equal(10.0, Parse(parser, "2*3+4").Calc());
            Assert.Equal(14.0, Parse(parser, "2*(3+4)").Calc());
            // Subtraction and division are left to right: (10-4)-3 and (12/3)/2.
            Assert.Equal(3.0, Parse(parser, "10-4-3").Calc());
            Assert.Equal(2.0, Parse(parser, "12/3/2").Calc());
            // 64 shows that chained powers multiply their exponents, 2^(3*2), rather than giving
            // 2^9.
            Assert.Equal(64.0, Parse(parser, "2^3^2").Calc());
            Assert.Equal("ab1", Parse(parser, "s+1").Calc(vars));
            Assert.Equal("abcd", Parse(parser, "s+\"cd\"").Calc(vars));
            Assert.Equal(8.0, Parse(parser, "x*2").Calc(vars));
            // y is not in the table, so it adds nothing and the sum is 1.
            Assert.Equal(1.0, Parse(parser, "y+1").Calc(vars));
            Assert.Null(Parse(parser, "nil").Calc());
            Assert.Equal(double.PositiveInfinity, Parse(parser, "inf").Calc());
            // Assert.Equal treats NaN as equal to NaN, so this check can pass.
            Assert.Equal(double.NaN, Parse(parser, "NaN").Calc());

            // Decimals read the same whatever the decimal separator of the current culture.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The empty name is the invariant culture; de-DE uses a comma as its decimal
                // separator. The culture is restored in the finally block so later tests are
                // unaffected.
                foreach (var name in new[] { "", "de-DE" })
                {
                    CultureInfo.CurrentCulture = new CultureInfo(name);
                    Assert.Equal(3.5, Parse(parser, "2.5+1").Calc());
                }
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Theory]
        [MemberData(nameof(Parsers))]
        public void BothParsersRefuseBadExpressions(string parser)
        {
            // Minus, times, divide and power each refuse a string operand, including a string
            // divisor.
            foreach (var text in new[] { "\"a\"-1", "\"a\"*2", "2/\"a\"", "\"a\"^2" })
                Assert.Throws<NotSupportedException>(() => Parse(parser, text).Calc());
            Assert.Throws<InvalidOperationException>(() => Parse(parser, "a1+2").Calc());
            // An unclosed quote may fail with any exception type.
            Assert.ThrowsAny<Exception>(() => Parse(parser, "\"ab+1").Calc());
            Assert.Throws<InvalidOperationException>(() => Parse(parser, "2+3)").Calc());
        }

        [Fact]
        public void TheRecursiveParserRefusesAnUnclosedBracket()
        {
            // The recursive parser rejects the missing bracket in its constructor, before any
            // Calc.
            Assert.Throws<CorrespondingCharNotFoundException>(() => new RecurciveExprParser("(2+3"));
        }

        [Fact]
        public void SmartSplitSkipsQuotesAndBracketsAndKeepsItsLimit()
        {
            // With the default separator, quoted and bracketed parts stay whole even though they
            // contain spaces.
            Assert.Equal(new[] { "output", "\"a b\"", "(1 + 2)", "x" }, MiscTextManipulators.MiscTextManipulators.SmartSplit("output \"a b\" (1 + 2) x"));
            // A limit of 2 leaves everything after the first separator unsplit.
            Assert.Equal(new[] { "a", "b=c" }, MiscTextManipulators.MiscTextManipulators.SmartSplit("a=b=c", "=", 2));
            Assert.Equal(new[] { "output", "\"(a\"" }, MiscTextManipulators.MiscTextManipulators.SmartSplit("output \"(a\""));
            // The ')' inside quotes and the ')' closing "(x" are passed over, so the match is at
            // index 6.
            Assert.Equal(6, MiscTextManipulators.MiscTextManipulators.FindNext("\")\"(x))", 0, 6, ')'));
            Assert.Throws<CorrespondingCharNotFoundException>(() => MiscTextManipulators.MiscTextManipulators.FindNext("\"a)", 0, 2, ')'));
        }
    }

    [Collection("Console")]
    public class InterpreterTests
    {
        [Theory]
        [MemberData(nameof(ExpressionTests.Parsers), MemberType = typeof(ExpressionTests))]
        public void AScriptPrintsItsValues(string parser)
        {
            Func<string, ExprParserBase> parse;
            if (parser == "rpn") parse = t => new RPNExprParser(t);
            else parse = t => new RecurciveExprParser(t);
            var script = Path.GetTempFileName();
            // The quoted "a=b" checks that an '=' inside quotes does not split an assignment.
            File.WriteAllLines(script, new[] { "x=2*3+4", "y=x/4", "t=\"a=b\"", "output x", "output y", "output t+\"!\"", "output \"a=b\"" });
            var output = new StringWriter();
            var old = Console.Out;
            Console.SetOut(output);
            try { new TextInterpreter1(parse).ExecuteFile(script); }
            finally { Console.SetOut(old); File.Delete(script); }
            // y is 10/4; the final empty item comes from the newline after the last output.
            Assert.Equal(new[] { "10", "2.5", "a=b!", "a=b", "" }, output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void OutputWithoutArgumentAndUnknownCommandsAreRefused()
        {
            var interpreter = new TextInterpreter1(t => new RecurciveExprParser(t));
            Assert.Throws<InvalidOperationException>(() => interpreter.ExecuteLine("output"));
            Assert.Throws<InvalidOperationException>(() => interpreter.ExecuteLine("print 1"));
        }
    }
}
