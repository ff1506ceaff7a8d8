/*
 * Base for line interpreters. A factory turns expression text into a parser, and one dictionary
 * holds the variables. ExecuteLines or ExecuteFile pass each line in order to the subclass's
 * ExecuteLine, so all lines share those variables.
 */
using System;
using System.Collections.Generic;
using String = System.String;
using static System.Math;
using static PABCSystem.PABCSystem;
using static ExprParser_Base.ExprParserBase;

namespace LineParser_Base
{
    public abstract class LineParserBase
    {
        internal Func<string,ExprParser_Base.ExprParserBase> fParse;
        internal Dictionary<string,object> vars = new Dictionary<string,object>();
        
        public LineParserBase(Func<string,ExprParser_Base.ExprParserBase> fParse){this.fParse = fParse;}
        
        /// <summary>
        /// Assigning null removes the name, so it later reads as unset.
        /// </summary>
        protected internal void SetVar(string vname, object val)
        {
            if (val == null)
            vars.Remove(vname);
            else
            vars[vname] = val;
        }
        
        /// <summary>
        /// Builds a new parser from the text on every call.
        /// </summary>
        protected internal object CalcExpr(string expr)
        {
            return fParse(expr).Calc(vars);
        }
        
        public void ExecuteLines(IEnumerable<string>lns)
        {
            foreach (var l in lns) ExecuteLine(l);
        }
        
        public void ExecuteFile(string fname) => ExecuteLines(ReadLines(fname));
        
        
        public abstract void ExecuteLine(string l);
    }
}
