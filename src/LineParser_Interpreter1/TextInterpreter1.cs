using System;
using System.Linq;
using String = System.String;
using static System.Math;
using static PABCSystem.PABCSystem;
using static ExprParser_Base.ExprParserBase;
using static MiscTextManipulators.MiscTextManipulators;

namespace LineParser_Interpreter1
{
    public class TextInterpreter1:LineParser_Base.LineParserBase
    {
        
        public TextInterpreter1(Func<string,ExprParser_Base.ExprParserBase> fParse):base(fParse){  }
        
        
        public override void ExecuteLine(string l)
        {
            // Splits at the first '=' outside quotes and brackets only, so the right side may
            // contain more '='. The name is kept as written, spaces included: "x = 1" stores under "x ".
            var spl = SmartSplit(l, "=", 2);
            if (spl.Length == 2)
            {
                SetVar(spl[0],CalcExpr(spl[1]));
            }
            else
            {
                // Splitting on spaces outside quotes and brackets keeps "output "a b"" as two
                // arguments.
                var args = SmartSplit(l);
                if (args[0].ToLower() == "output")
                {
                    // Only the second argument is printed; any further ones are ignored.
                    if (args.Length < 2)
                    throw new System.InvalidOperationException($"Недостаточно параметров на строчке \"{l}\", должен быть хотя бы 1");
                    Writeln(CalcExpr(args[1]));
                    
                }
                else
                throw new System.InvalidOperationException($"Неизвестная команда \"{args[0]}\"");
            }
        }
    }
}
