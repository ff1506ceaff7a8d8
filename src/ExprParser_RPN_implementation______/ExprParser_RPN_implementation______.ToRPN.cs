/*
 * Tokenizes an infix arithmetic string and reorders the tokens into reverse Polish notation with a
 * shunting-yard pass. ToRPN consumes the lazy token stream from Tokenize. It emits values at once
 * and holds operators and open brackets on a local stack until precedence or a closing bracket
 * releases them.
 */
using MiscTextManipulators;
using PABCSystem_implementation______;
using System.Collections.Generic;
using System.Text;

namespace ExprParser_RPN_implementation______
{
    /// <summary>
    /// Declaration order is the precedence order, because ToRPN compares values with &gt;: plus and
    /// minus rank lowest and pow highest.
    /// </summary>
    public enum ExprOperT
    {
        plus,
        minus,
        mlt,
        dvd,
        pow
    }

    public static partial class ExprParser_RPN_implementation______
    {
        public static IEnumerable<ExprPart> Tokenize(string text)
        {
            var buffer = new StringBuilder();
            foreach (var ch in text)
            {
                if (ch == '+' || ch == '-' || ch == '*' || ch == '/' || ch == '^' || ch == '(' || ch == ')')
                {
                    // An operator or bracket ends the pending value, so "2*(3+4)" yields 2, *, (,
                    // 3, +, 4, ). Adjacent operators produce no empty value, so a leading "-"
                    // becomes a bare minus token.
                    if (buffer.Length != 0)
                        yield return new ValueExprPart(buffer.ToString());
                    buffer.Clear();
                    if (ch == '+')
                        yield return new OperExprPart(ExprOperT.plus);
                    else if (ch == '-')
                        yield return new OperExprPart(ExprOperT.minus);
                    else if (ch == '*')
                        yield return new OperExprPart(ExprOperT.mlt);
                    else if (ch == '/')
                        yield return new OperExprPart(ExprOperT.dvd);
                    else if (ch == '^')
                        yield return new OperExprPart(ExprOperT.pow);
                    else if (ch == '(')
                        yield return new OpnBracketExprPart();
                    else if (ch == ')')
                        yield return new ClsBracketExprPart();
                }
                else
                {
                    // Every other character, including spaces and dots, becomes part of the
                    // current value's text.
                    PABCSystem_implementation______.PABCSystem_implementation______.Append(ref buffer, char.ToString(ch));
                }
            }
            // Flushes the last value, which no operator follows.
            if (buffer.Length != 0)
                yield return new ValueExprPart(buffer.ToString());
        }

        public static IEnumerable<ExprPart> ToRPN(IEnumerable<ExprPart> parts)
        {
            var stack = new Stack<ExprPart>();
            foreach (var part in parts)
            {
                if (part is ValueExprPart)
                {
                    yield return part;
                }
                else if (part is OperExprPart oper)
                {
                    if (oper.op == ExprOperT.plus || oper.op == ExprOperT.minus)
                    {
                        // Pops every mlt, dvd and pow on top. The loop stops at an open bracket
                        // because that is not an OperExprPart.
                        while (stack.Count != 0 && stack.Peek() is OperExprPart && (stack.Peek() as OperExprPart).op > ExprOperT.minus)
                            yield return stack.Pop();
                        // Then pops at most one plus or minus, which makes them left-associative:
                        // "8-3-2" becomes 8 3 - 2 -.
                        if (stack.Count != 0 && stack.Peek() is OperExprPart
                            && ((stack.Peek() as OperExprPart).op == ExprOperT.plus || (stack.Peek() as OperExprPart).op == ExprOperT.minus))
                            yield return stack.Pop();
                        stack.Push(part);
                    }
                    else if (oper.op == ExprOperT.mlt || oper.op == ExprOperT.dvd)
                    {
                        // Pops pow operators, then at most one mlt or dvd, so "2-3*4" gives 2 3 4
                        // * -.
                        while (stack.Count != 0 && stack.Peek() is OperExprPart && (stack.Peek() as OperExprPart).op > ExprOperT.dvd)
                            yield return stack.Pop();
                        if (stack.Count != 0 && stack.Peek() is OperExprPart
                            && ((stack.Peek() as OperExprPart).op == ExprOperT.mlt || (stack.Peek() as OperExprPart).op == ExprOperT.dvd))
                            yield return stack.Pop();
                        stack.Push(part);
                    }
                    else if (oper.op == ExprOperT.pow)
                    {
                        // Pops a waiting pow, so "2^3^2" becomes 2 3 ^ 2 ^.
                        if (stack.Count != 0 && stack.Peek() is OperExprPart && (stack.Peek() as OperExprPart).op == ExprOperT.pow)
                            yield return stack.Pop();
                        stack.Push(part);
                    }
                }
                else if (part is OpnBracketExprPart)
                {
                    stack.Push(part);
                }
                else if (part is ClsBracketExprPart)
                {
                    // Emits operators down to the matching open bracket and then discards the
                    // bracket. Without one, Peek throws InvalidOperationException once the stack
                    // is empty.
                    while (!(stack.Peek() is OpnBracketExprPart))
                        yield return stack.Pop();
                    stack.Pop();
                }
            }
            // Enumerating a Stack runs from top to bottom, so the leftover operators come out in
            // pop order.
            foreach (var part in stack)
                yield return part;
        }
    }
}
