/*
 * Builds an expression tree from a character range of the text by recursive splitting.
 * ParseComplexExpr strips enclosing brackets and a leading sign and finds the loosest-binding
 * operator kind outside brackets and quotes. It then splits the range at each operator of that
 * kind and recurses on every piece. Ranges without operators go to ParseSimpleExpr, which makes
 * literals and variables. All ranges are inclusive index pairs into the original text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PABCSystem_implementation______;

namespace ExprParser_Recurcive_implementation______
{
    /// <summary>
    /// Declaration order is a binding rank: ParseComplexExpr compares kinds with &lt; and keeps the
    /// loosest one found, so plus_expr outranks mlt_expr, which outranks pow_expr.
    /// </summary>
    public enum ExprT
    {
        simple_expr,
        pow_expr,
        mlt_expr,
        plus_expr
    }

    public class ExprParser_Recurcive_implementation______
    {
        public const ExprT simple_expr = ExprT.simple_expr;
        public const ExprT pow_expr = ExprT.pow_expr;
        public const ExprT mlt_expr = ExprT.mlt_expr;
        public const ExprT plus_expr = ExprT.plus_expr;

        /// <summary>
        /// Handles an operator-free range i1..i2, inclusive. A leading quote makes a string of the
        /// characters strictly between i1 and i2. Otherwise a leading digit means a number, and a
        /// name made only of letters or '_' means nil, inf, nan (any case) or a variable. Anything
        /// else throws.
        /// </summary>
        public static ExprBase ParseSimpleExpr(string text, int i1, int i2)
        {
            if (text[i1] == '"')
                return new LiteralExpr(text.Substring(i1 + 1, i2 - i1 - 1));

            text = text.Substring(i1, i2 - i1 + 1);
            if (text[0].IsDigit())
            {
                try
                {
                    return new LiteralExpr(text.ToReal());
                }
                catch (FormatException)
                {
                    throw new InvalidOperationException(string.Format("Не удалось преобразовать {0} в число", text));
                }
            }
            else if (text.All(IsNameChar))
            {
                if (text.ToLower() == "nil")
                    return new LiteralExpr(null);
                else if (text.ToLower() == "inf")
                    return new LiteralExpr(double.PositiveInfinity);
                else if (text.ToLower() == "nan")
                    return new LiteralExpr(double.NaN);
                else
                    return new VarExpr(text);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Переменная не может называться {0}, имя переменной должно содержать только буквы и \"_\"", text));
            }
        }

        public static bool IsNameChar(char ch)
        {
            return ch == '_' || ch.IsLetter();
        }

        /// <summary>
        /// Outer brackets are stripped only when the '(' at i1 closes exactly at i2: (a+b) becomes
        /// a+b, but (a)+(b) stays whole because its first group closes at index 2.
        /// </summary>
        public static ExprBase ParseComplexExpr(string text, int i1, int i2)
        {
            if (text[i1] == '(' && MiscTextManipulators.MiscTextManipulators.FindNext(text, i1 + 1, i2, ')') == i2)
                return ParseComplexExpr(text, i1 + 1, i2 - 1);

            ExprT kind = ExprT.simple_expr;
            bool negative = false;
            if (text[i1] == '+')
                i1++;
            // A leading '-' forces a sum, so -x becomes a PlusExpr whose only term sits in
            // Negative.
            if (text[i1] == '-')
            {
                i1++;
                negative = true;
                kind = ExprT.plus_expr;
            }

            // Each stored position is an operator index plus one, which is the start of the
            // operand after it.
            var positions = new List<int>();
            int first = i1;
            while (i1 <= i2)
            {
                char ch = text[i1];
                if (ch == '*' || ch == '+' || ch == '-' || ch == '/' || ch == '^')
                    PABCSystem_implementation______.PABCSystem_implementation______.Add(positions, i1 + 1);

                // Bracket groups and quoted strings are jumped over with FindNext, so operators
                // inside them never reach positions or kind.
                switch (ch)
                {
                    case '(':
                        i1 = MiscTextManipulators.MiscTextManipulators.FindNext(text, i1 + 1, i2, ')');
                        break;
                    case '"':
                        i1 = MiscTextManipulators.MiscTextManipulators.FindNext(text, i1 + 1, i2, '"');
                        break;
                    case '+':
                    case '-':
                        if (kind < ExprT.plus_expr)
                            kind = ExprT.plus_expr;
                        break;
                    case '*':
                    case '/':
                        if (kind < ExprT.mlt_expr)
                            kind = ExprT.mlt_expr;
                        break;
                    case '^':
                        if (kind < ExprT.pow_expr)
                            kind = ExprT.pow_expr;
                        break;
                }
                i1++;
            }

            // Keeps only operators of the chosen kind; p - 1 is the operator's own index.
            switch (kind)
            {
                case ExprT.plus_expr:
                    positions.RemoveAll(p => text[p - 1] != '+' && text[p - 1] != '-');
                    break;
                case ExprT.mlt_expr:
                    positions.RemoveAll(p => text[p - 1] != '*' && text[p - 1] != '/');
                    break;
                case ExprT.pow_expr:
                    positions.RemoveAll(p => text[p - 1] != '^');
                    break;
            }
            // This sentinel makes the last operand end at i2, since operand ranges run to the next
            // position minus 2. For a+b*c (0..4), positions go from [2, 4] to [2] to [2, 6],
            // giving operands a (0..0) and b*c (2..4); b*c goes to Positive because text[1] is
            // '+'.
            PABCSystem_implementation______.PABCSystem_implementation______.Add(positions, i2 + 2);

            switch (kind)
            {
                case ExprT.simple_expr:
                    // Uses first, so a leading '+' is left out of the operand text.
                    return ParseSimpleExpr(text, first, i2);

                case ExprT.plus_expr:
                    {
                        var sum = new PlusExpr();
                        (negative ? sum.Negative : sum.Positive).Add(ParseComplexExpr(text, first, positions[0] - 2));
                        foreach (var pair in positions.Pairwise())
                            (text[pair.Item1 - 1] == '-' ? sum.Negative : sum.Positive).Add(ParseComplexExpr(text, pair.Item1, pair.Item2 - 2));
                        return sum;
                    }

                // A '/' sends the following operand to Negative; a '*' sends it to Positive.
                case ExprT.mlt_expr:
                    {
                        var product = new MltExpr();
                        PABCSystem_implementation______.PABCSystem_implementation______.Add(product.Positive, ParseComplexExpr(text, first, positions[0] - 2));
                        foreach (var pair in positions.Pairwise())
                            (text[pair.Item1 - 1] == '/' ? product.Negative : product.Positive).Add(ParseComplexExpr(text, pair.Item1, pair.Item2 - 2));
                        return product;
                    }

                // Every operand of a power chain goes to Positive in text order; the operators
                // between them are not stored.
                case ExprT.pow_expr:
                    {
                        var power = new PowExpr();
                        PABCSystem_implementation______.PABCSystem_implementation______.Add(power.Positive, ParseComplexExpr(text, first, positions[0] - 2));
                        foreach (var pair in positions.Pairwise())
                            PABCSystem_implementation______.PABCSystem_implementation______.Add(power.Positive, ParseComplexExpr(text, pair.Item1, pair.Item2 - 2));
                        return power;
                    }
            }
            return null;
        }
    }
}
