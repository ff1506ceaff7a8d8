// Start of the line interpreter: runs a script of "name=expr" and "output expr" lines with
// TextInterpreter1, parsing expressions with the RPN or the recursive parser.
using System;
using ExprParser_Base;
using ExprParser_RPN;
using ExprParser_Recurcive;
using LineParser_Interpreter1;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || args[1] != "rpn" && args[1] != "recursive")
        {
            Console.Error.WriteLine("usage: Interpreter <script file> rpn|recursive");
            return 1;
        }
        Func<string, ExprParserBase> parse;
        if (args[1] == "rpn")
            parse = text => new RPNExprParser(text);
        else
            parse = text => new RecurciveExprParser(text);
        try
        {
            new TextInterpreter1(parse).ExecuteFile(args[0]);
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }
}
