/*
 * The constructor parses the whole text, indices 0 through Length - 1, into an expression tree
 * once; each Calc evaluates that tree against the given variables, so repeated calls do not
 * reparse.
 */
using System;
using System.Collections.Generic;
using String = System.String;
using static System.Math;
using static PABCSystem.PABCSystem;
using static ExprParser_Base.ExprParserBase;
using ExprParser_Recurcive_implementation______;
using static ExprParser_Recurcive_implementation______.ExprParser_Recurcive_implementation______;

namespace ExprParser_Recurcive
{
    public sealed class RecurciveExprParser: ExprParser_Base.ExprParserBase
    {
        internal ExprBase parsed;
        
        
        public RecurciveExprParser(string text)
        {
            parsed = ParseComplexExpr(text,0,text.Length - 1);
            
        }
        
        
        public override object Calc(Dictionary<string,object> vars)
        {
            return parsed.Calc(vars);
        }
    }
}
