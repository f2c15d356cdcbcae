// Stand-in for the platform's language model: parses operands (instance paths such as a.b[1].c);
// the compiler's other parses are not stood in for.
using System;
using System.Text;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class Parser : IParser
    {
        readonly IScanner _scanner;

        public Parser(IScanner scanner)
        {
            _scanner = scanner;
        }

        /// <summary>
        /// Reads a name followed by any ".name" and "[...]" parts and leaves the scanner behind them;
        /// null when no name comes first or a part is left incomplete.
        /// </summary>
        public IExpression ParseOperand()
        {
            IToken token;
            if (_scanner.GetNext(out token) != TokenType.Identifier)
                return null;
            var text = new StringBuilder(_scanner.GetTokenText(token));
            while (true)
            {
                _scanner.GetNext(out token);
                Operator op = _scanner.GetOperator(token);
                if (token.Type == TokenType.Operator && op == Operator.Dot)
                {
                    if (_scanner.GetNext(out token) != TokenType.Identifier)
                        return null;
                    text.Append('.').Append(_scanner.GetTokenText(token));
                }
                else if (token.Type == TokenType.Operator && op == Operator.LeftSquareBracket)
                {
                    text.Append('[');
                    while (_scanner.GetNext(out token) != TokenType.Null && _scanner.GetOperator(token) != Operator.RightSquareBracket)
                        text.Append(_scanner.GetTokenText(token));
                    if (token.Type == TokenType.Null)
                        return null;
                    text.Append(']');
                }
                else
                {
                    _scanner.SetPosition(token);
                    return new OperandExpression(text.ToString());
                }
            }
        }

        public ICompiledType ParseTypeDeclaration()
        {
            throw new NotImplementedException();
        }

        public ISequenceStatement ParseStatement()
        {
            throw new NotImplementedException();
        }
    }
}
