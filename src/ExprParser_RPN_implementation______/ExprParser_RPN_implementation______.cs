/*
 * Cuts expression text into tokens, puts them in postfix order and evaluates them with an operand
 * stack. ConvertExpr holds operators on a stack, with null marking an open bracket, and EvalExpr
 * applies each operator to the top two operands. Operands are strings, doubles, null or variable
 * values; '+' joins text when either side is a string, other operators take numbers only, and null
 * counts as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using String = System.String;
using static System.Math;
using static PABCSystem_implementation______.PABCSystem_implementation______;
using static ExprParser_Base.ExprParserBase;

namespace ExprParser_RPN_implementation______
{
    public partial class ExprParser_RPN_implementation______
    {
        
        /// <summary>
        /// These aliases let EvalExpr's cases name operators without the enum prefix.
        /// </summary>
        public const ExprOperT plus = ExprOperT.plus;
        public const ExprOperT minus = ExprOperT.minus;
        public const ExprOperT mlt = ExprOperT.mlt;
        public const ExprOperT dvd = ExprOperT.dvd;
        public const ExprOperT pow = ExprOperT.pow;
        
        /// <summary>
        /// Runs lazily. Each of ( ) * + - / ^ becomes an operator or bracket token, and each run of
        /// other characters, spaces and quotes included, becomes one value token, so a+ 1 yields a,
        /// plus, and a value with a leading space.
        /// </summary>
        public static IEnumerable<ExprPart> SplitIntoExprParts(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                switch (c)
                {
                    case '(':
                    case ')':
                    case '*':
                    case '+':
                    case '-':
                    case '/':
                    case '^' : 
                    
                    // The length check keeps adjacent delimiters such as )* from emitting an empty
                    // value, which EvalExpr could not index.
                    if (sb.Length != 0)
                    yield return new ValueExprPart(sb.ToString());
                    sb.Clear();
                    switch (c)
                    {

                        
                        case '+' : 
                        {
                            yield return new OperExprPart(ExprOperT.plus);
                            break;
                        }
                        
                        case '-' : 
                        {
                            yield return new OperExprPart(ExprOperT.minus);
                            break;
                        }
                        
                        case '*' : 
                        {
                            yield return new OperExprPart(ExprOperT.mlt);
                            break;
                        }
                        
                        case '/' : 
                        {
                            yield return new OperExprPart(ExprOperT.dvd);
                            break;
                        }
                        
                        case '^' : 
                        {
                            yield return new OperExprPart(ExprOperT.pow);
                            break;
                        }
                        
                        case '(' : 
                        {
                            yield return new OpnBracketExprPart();
                            break;
                        }
                        
                        // Only ')' reaches this default, because the outer case admits just the
                        // seven delimiter characters.
                        default : 
                        {
                            yield return new ClsBracketExprPart();
                            break;
                        }
                    }
                    break;
                    
                    default : 
                    sb.Append(c);
                    break;
                }
            }
            // A trailing value has no delimiter after it, so it is flushed here.
            if (sb.Length != 0)
            yield return new ValueExprPart(sb.ToString());
        }
        
        /// <summary>
        /// Produces postfix order without precedence: operators wait on a stack and leave only at a
        /// ')' or at the end, last pushed first. So 2*3+1 becomes 2 3 1 + * (value 8), and 1+2*3
        /// becomes 1 2 3 * + (value 7).
        /// </summary>
        public static IEnumerable<ExprPart> ConvertExpr(IEnumerable<ExprPart> expr)
        {
            var stk = new Stack<OperExprPart>();
            foreach (ExprPart EP in expr)
            {
                if (EP is ValueExprPart VEP)
                yield return VEP;
                else if (EP is OperExprPart OEP)
                stk.Push(OEP);
                else if (EP is OpnBracketExprPart)
                stk.Push(null);
                else if (EP is ClsBracketExprPart)
                {
                    // A ')' with no matching '(' makes Peek throw on the empty stack.
                    while (stk.Peek() != null)
                    {
                        yield return stk.Pop();
                    }
                    // Drops the null marker so it never reaches the output.
                    stk.Pop();
                }
                
                
                
            }
            
            while (stk.Count > 0)
            yield return stk.Pop();
        }
        
        /// <summary>
        /// Returns the single value left on top after all tokens are processed; an empty list
        /// leaves nothing to pop and throws.
        /// </summary>
        public static object EvalExpr(IEnumerable<ExprPart> expr, Dictionary<string,object> vars)
        {
            var operands = new Stack<object>();
            foreach (ExprPart EP in expr)
            {
                if (EP is ValueExprPart VEP)
                {
                    string valtxt = VEP.v;
                    // A leading quote marks a string literal; the quotes are stripped.
                    if (valtxt[0] == '"')
                    {
                        if (valtxt[valtxt.Length - 1] != '\"')
                        throw new System.InvalidOperationException($"В строке {valtxt} не хватило \" на конце");
                        operands.Push(valtxt.Substring(1,valtxt.Length - 2));
                    }
                    else if (char.IsDigit(valtxt[0]))
                    {
                        try
                        {
                            operands.Push(valtxt.ToReal());
                        }
                        catch (FormatException)
                        {
                            throw new System.InvalidOperationException($"Не удалось преобразовать {valtxt} в число");
                        }
                    }
                    else if (valtxt.All(IsVarNameChar))
                    if (valtxt.ToLower() == "nil")
                    operands.Push(null);
                    else if (valtxt.ToLower() == "inf")
                    operands.Push(double.PositiveInfinity);
                    else if (valtxt.ToLower() == "nan")
                    operands.Push(double.NaN);
                    else
                    {
                        // Unset names push null, which is later read as 0 or empty text. The else
                        // after this block belongs to the name-character test, so a mixed name
                        // such as a1 throws.
                        operands.Push(vars.ContainsKey(valtxt) ? vars[valtxt] : null);
                    }
                    else
                    throw new System.InvalidOperationException($"Переменная не может называться {valtxt}, имя переменной должно содержать только буквы и \"_\"");
                }
                else if (EP is OperExprPart OEP)
                {
                    // The right operand is on top and pops first: 10 4 - gives o1 = 10 and o2 = 4,
                    // and pushes 6.
                    object o2 = operands.Pop(),
                    o1 = operands.Pop();
                    // With a string on either side only '+' works, joining the text forms: 1 and
                    // "a" give "1a", and a null side adds nothing.
                    if (o1 is string || o2 is string)
                    switch (OEP.op)
                    {

                        
                        case plus : 
                        operands.Push(ObjToStr(o1) + ObjToStr(o2));
                        break;
                        
                        case minus : 
                        throw new System.NotSupportedException("Нельзя отнимать от строк!");
                        
                        case mlt : 
                        throw new System.NotSupportedException("Нельзя умножать строки!");
                        
                        case dvd : 
                        throw new System.NotSupportedException("Нельзя делить строки!");
                        
                        case pow : 
                        throw new System.NotSupportedException("Нельзя возводить строки в степень!");
                        
                        default : 
                        break;
                    }
                    else
                    switch (OEP.op)
                    {

                        
                        // ObjToNum unboxes a double and maps null to 0; division by zero follows
                        // double rules, giving infinity or NaN.
                        case plus : 
                        operands.Push(ObjToNum(o1) + ObjToNum(o2));
                        break;
                        
                        case minus : 
                        operands.Push(ObjToNum(o1) - ObjToNum(o2));
                        break;
                        
                        case mlt : 
                        operands.Push(ObjToNum(o1) * ObjToNum(o2));
                        break;
                        
                        case dvd : 
                        operands.Push(ObjToNum(o1) / ObjToNum(o2));
                        break;
                        
                        case pow : 
                        operands.Push(Math.Pow(ObjToNum(o1), ObjToNum(o2)));
                        break;
                    }
                }
            }
            return operands.Pop();
        }
        /// <summary>
        /// Only letters and '_' count, so names cannot contain digits.
        /// </summary>
        public static bool IsVarNameChar(char a) => a == '_' || char.IsLetter(a);
        
        
        
        
        
    }
    
    
    
    
    
    
    /// <summary>
    /// Holds the raw token text, quotes included; EvalExpr decides on use whether it is a string, a
    /// number or a name.
    /// </summary>
    public sealed class ValueExprPart: ExprPart
    {
        public string v = "";
        
        public ValueExprPart(string v){this.v = v;}
        
        
        
    }
    
    public sealed class OperExprPart: ExprPart
    {
        public ExprOperT op;
        
        public OperExprPart(ExprOperT op){this.op = op;}
        
        
        
    }
    
    /// <summary>
    /// Bracket tokens carry no data; ConvertExpr uses only their type.
    /// </summary>
    public sealed class OpnBracketExprPart: ExprPart{};
    
    public sealed class ClsBracketExprPart: ExprPart{};
    
    public abstract class ExprPart
    {
    }
}
