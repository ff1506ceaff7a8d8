/*
 * The constructor splits the text into tokens and reorders them with ToRPN into a stored list
 * once; each Calc only evaluates that list against the given variables, so one instance serves
 * many variable sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using String = System.String;
using static System.Math;
using static PABCSystem.PABCSystem;
using static ExprParser_Base.ExprParserBase;
using ExprParser_RPN_implementation______;
using static ExprParser_RPN_implementation______.ExprParser_RPN_implementation______;

namespace ExprParser_RPN
{
    public sealed class RPNExprParser: ExprParser_Base.ExprParserBase
    {
        internal List<ExprPart> parsed;
        
        
        public RPNExprParser(string text){parsed = ToRPN(SplitIntoExprParts(text)).ToList();}
        
        
        public override object Calc(Dictionary<string,object> vars)
        {
            return EvalExpr(parsed,vars);
        }
    }
}
