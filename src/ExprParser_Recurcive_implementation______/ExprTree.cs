/*
 * Evaluates a parsed expression tree against a table of variables. Each node's Calc first
 * evaluates its children with the same table, then combines their results. Additive and
 * multiplicative nodes keep two flat operand lists, one for terms to add or multiply and one for
 * terms to subtract or divide, so a chain like 10-4-3 is a single node. Only addition accepts
 * strings, and only when nothing is subtracted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using String = System.String;
using static System.Math;
using static PABCSystem.PABCSystem;
using static MiscTextManipulators.MiscTextManipulators;
using static ExprParser_Base.ExprParserBase;

namespace ExprParser_Recurcive_implementation______
{
        /// <summary>
        /// Base of every tree node; Calc gets the variable table passed down from the root and
        /// returns a boxed double, a string or null.
        /// </summary>
        public abstract class ExprBase
        {
            internal abstract object Calc(Dictionary<string,object> vars);
        }
        
        public sealed class LiteralExpr: ExprBase
        {
            /// <summary>
            /// The value returned unchanged by every Calc.
            /// </summary>
            internal object res;
            
            internal LiteralExpr(object o){res = o;}
            
            internal override object Calc(Dictionary<string,object> vars){return res;}
        }
        
        public sealed class VarExpr: ExprBase
        {
            internal string name = "";
            
            internal VarExpr(string name){this.name = name;}
            
            /// <summary>
            /// A name missing from the table gives null rather than an error; PlusExpr skips null
            /// numeric operands, so y+1 with y unset gives 1.0.
            /// </summary>
            internal override object Calc(Dictionary<string,object> vars)
            {
                return !(vars.ContainsKey(name)) ? null : vars[name];
            }
        }
        
        /// <summary>
        /// Sum node: the Positive terms are added and the Negative terms are subtracted from them.
        /// </summary>
        public sealed class PlusExpr: ExprBase
        {
            internal List<ExprBase> Positive;
            internal List<ExprBase> Negative;
            
            internal override object Calc(Dictionary<string,object> vars)
            {
                object res;
                // Both lists are evaluated in full before any type check, so a failing child
                // throws even when the sum would be refused anyway.
                var pos = Positive.ConvertAll(c => c.Calc(vars));
                var neg = Negative.ConvertAll(c => c.Calc(vars));
                // A single string anywhere switches the whole node to concatenation; for example
                // "ab" and 1.0 in Positive give "ab" followed by ObjToStr(1.0).
                if (pos.Concat(neg).Any(a => a is string))
                    {
                        // Concatenation has no inverse, so any subtracted term throws, even when
                        // that term is a number.
                        if (neg.Any())
                        throw new System.NotSupportedException($"Нельзя отнимать от строк!");
                        StringBuilder sb = new StringBuilder();
                        foreach (var p in pos)
                        sb.Append(ObjToStr(p));
                        res = sb.ToString();
                }
                    else
                    {
                        // Numeric path: null terms are skipped, and each remaining term is unboxed
                        // as a double. For example, Positive {10} and Negative {4, 3} give 10 - 4
                        // - 3 = 3.
                        double rv = 0;
                        foreach (var p in  from object a in pos
                        where a != null
                        select (double)a)
                        rv += p;
                        foreach (var n in  from object a in neg
                        where a != null
                        select (double)a)
                        rv -= n;
                        res = rv;
                }
                
                return res;
            }
            public PlusExpr(){Positive = new List<ExprBase>(); Negative = new List<ExprBase>();}
            
            /// <summary>
            /// Pos and Neg return or replace the same lists that Calc reads.
            /// </summary>
            public List<ExprBase> Pos{get{return Positive;} set{Positive = value;}}
            public List<ExprBase> Neg{get{return Negative;} set{Negative = value;}}
        }
        
        /// <summary>
        /// Product node: the Positive terms are multiplied and the result is divided by each
        /// Negative term in order.
        /// </summary>
        public sealed class MltExpr: ExprBase
        {
            internal List<ExprBase> Positive;
            internal List<ExprBase> Negative;
            
            internal override object Calc(Dictionary<string,object> vars)
            {
                var pos = Positive.ConvertAll(c => c.Calc(vars));
                var neg = Negative.ConvertAll(c => c.Calc(vars));
                // Strings are refused on either side, so a string divisor throws as well.
                if (pos.Concat(neg).Any(a => a is string))
                throw new System.NotSupportedException($"Нельзя умножать/делить строки!");
                // Starting from 1 means that an empty Positive list yields the reciprocal of the
                // divisors; for example, Positive {12} and Negative {3, 2} give 12 / 3 / 2 = 2.
                double rv = 1;
                
                foreach (var p in pos.Select(ObjToNum))
                rv *= p;
                
                // Dividing by a zero double yields an infinity or NaN rather than an exception.
                foreach (var n in neg.Select(ObjToNum))
                rv /= n;
                
                return rv;
            }
            public MltExpr(){Positive = new List<ExprBase>(); Negative = new List<ExprBase>();}
            
            public List<ExprBase> Pos{get{return Positive;} set{Positive = value;}}
            public List<ExprBase> Neg{get{return Negative;} set{Negative = value;}}
        }
        
        /// <summary>
        /// Power node: the first operand is the base, and every later operand is multiplied into a
        /// single exponent.
        /// </summary>
        public sealed class PowExpr: ExprBase
        {
            internal List<ExprBase> Positive;
            
            internal override object Calc(Dictionary<string,object> vars)
            {
                var pos = Positive.ConvertAll(c => c.Calc(vars));
                if (pos.Any(a => a is string))
                throw new System.NotSupportedException($"Нельзя возводить строки в степень!");
                // Positive must hold at least one operand, because an empty list makes pos[0]
                // throw.
                double rv = ObjToNum(pos[0]);
                double power = 1;
                
                // Exponents multiply rather than nest: operands {2, 3, 2} give 2^(3*2) = 64, not
                // 2^9.
                foreach (var p in pos.Skip(1).Select(ObjToNum))
                power *= p;
                
                return Math.Pow(rv, power);
            }
            public PowExpr(){Positive = new List<ExprBase>();}
            
            public List<ExprBase> Pos{get{return Positive;} set{Positive = value;}}
        }
}
