/*
 * Base for expression evaluators: subclasses implement Calc over a variable dictionary, and the
 * helpers convert operands to double or string, mapping null to 0 or an empty string.
 */
using System;
using System.Collections.Generic;
using String = System.String;
using static System.Math;

namespace ExprParser_Base
{
    public abstract class ExprParserBase
    {
        internal static IFormatProvider fi = new System.Globalization.NumberFormatInfo();
        public abstract object Calc(Dictionary<string,object> vars);
        public static double ObjToNum(object o) => o != null ? (double)o : 0;
        public static string ObjToStr(object o) => o != null ? Convert.ToString(o,fi) : "";
        
        
        public object Calc() => Calc(PABCSystem.PABCSystem.Dict(new KeyValuePair<string,object>[0]));
    }
    
}
