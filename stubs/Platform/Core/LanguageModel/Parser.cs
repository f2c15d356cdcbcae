// Stand-in for the platform's language model: parses operands (instance paths such as a.b[1].c)
// and expressions of structured text (literals, names, components, indices, X_TO_Y conversions
// and the operators OR, XOR, AND, comparisons, + - * / MOD, unary - and NOT), statements of
// expressions and assignments, and
// type declarations of elementary, string and array types, and lists of variable declarations
// (VAR ... END_VAR sections), and POU interfaces and global variable lists as the precompile
// contexts read them; the compiler's other parses are not stood in for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class Parser : IParser3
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

        static readonly Dictionary<string, Operator> s_wordOperators = new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase)
        {
            { "OR", Operator.Or }, { "XOR", Operator.Xor }, { "AND", Operator.And }, { "MOD", Operator.Mod }, { "NOT", Operator.Not }
        };

        /// <summary>
        /// Reads an expression and leaves the scanner behind it; null when the text is no expression.
        /// </summary>
        public IExpression ParseExpression()
        {
            try
            {
                return ParseBinary(0);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        static readonly Operator[][] s_levels =
        {
            new[] { Operator.Or }, new[] { Operator.Xor }, new[] { Operator.And },
            new[] { Operator.Equal, Operator.NE, Operator.LES, Operator.LE, Operator.GR, Operator.GE },
            new[] { Operator.Add, Operator.Substraction }, new[] { Operator.Multiply, Operator.Division, Operator.Mod }
        };

        IExpression ParseBinary(int nLevel)
        {
            if (nLevel == s_levels.Length)
                return ParseUnary();
            IExpression left = ParseBinary(nLevel + 1);
            while (true)
            {
                IToken token;
                Operator op = NextOperator(out token);
                if (Array.IndexOf(s_levels[nLevel], op) < 0)
                {
                    _scanner.SetPosition(token);
                    return left;
                }
                left = new OperatorExpression(op, null, left, ParseBinary(nLevel + 1));
            }
        }

        IExpression ParseUnary()
        {
            IToken token;
            Operator op = NextOperator(out token);
            if (op == Operator.Substraction || op == Operator.Not)
                return new OperatorExpression(op == Operator.Not ? Operator.Not : Operator.Negate, null, ParseUnary());
            _scanner.SetPosition(token);
            return ParsePrimary();
        }

        /// <summary>Reads a token and answers the expression operator it is (None for other tokens).</summary>
        Operator NextOperator(out IToken token)
        {
            TokenType type = _scanner.GetNext(out token);
            Operator op;
            if (type == TokenType.Identifier && s_wordOperators.TryGetValue(_scanner.GetTokenText(token), out op))
                return op;
            if (type != TokenType.Operator)
                return Operator.None;
            switch (_scanner.GetOperator(token))
            {
                case Operator.Plus: return Operator.Add;
                case Operator.Minus: return Operator.Substraction;
                case Operator.Mul: return Operator.Multiply;
                case Operator.Div: return Operator.Division;
                case Operator.Equal: return Operator.Equal;
                case Operator.LessEqual: return Operator.LE;
                case Operator.GreaterEqual: return Operator.GE;
                case Operator.Greater: return Operator.GR;
                case Operator.Less:
                    IToken next;
                    _scanner.GetNext(out next);
                    if (next.Type == TokenType.Operator && _scanner.GetOperator(next) == Operator.Greater && next.SourceOffset == token.SourceOffset + 1)
                        return Operator.NE;
                    _scanner.SetPosition(next);
                    return Operator.LES;
                default:
                    return Operator.None;
            }
        }

        IExpression ParsePrimary()
        {
            IToken token;
            TokenType type = _scanner.GetNext(out token);
            string stText = type == TokenType.Null ? string.Empty : _scanner.GetTokenText(token);
            switch (type)
            {
                case TokenType.IntegerLiteral:
                    return IntegerLiteral(stText, TypeClass.None);
                case TokenType.RealLiteral:
                    return new LiteralExpression(new LiteralValue(double.Parse(stText.Replace("_", ""), CultureInfo.InvariantCulture)), new CompiledType(TypeClass.LReal));
                case TokenType.SingleByteStringLiteral:
                    return new LiteralExpression(new LiteralValue(stText.Substring(1, stText.Length - 2)), new CompiledType(TypeClass.String));
                case TokenType.DoubleByteStringLiteral:
                    return new LiteralExpression(new LiteralValue(stText.Substring(1, stText.Length - 2)), new CompiledType(TypeClass.WString));
                case TokenType.TypedLiteral:
                    int nHash = stText.IndexOf('#');
                    TypeClass tc;
                    if (!Enum.TryParse(stText.Substring(0, nHash), true, out tc) || !CodeAdapter.IsIntegerClass(tc))
                        throw new FormatException(stText);
                    return IntegerLiteral(stText.Substring(nHash + 1), tc);
                case TokenType.Operator:
                    if (_scanner.GetOperator(token) != Operator.OpenParen)
                        throw new FormatException(stText);
                    IExpression inner = ParseBinary(0);
                    Expect(Operator.CloseParen);
                    return inner;
                case TokenType.Identifier:
                    if (string.Equals(stText, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(stText, "FALSE", StringComparison.OrdinalIgnoreCase))
                        return new LiteralExpression(new LiteralValue(stText.Length == 4), new CompiledType(TypeClass.Bool));
                    return ParseName(stText);
                default:
                    throw new FormatException(stText);
            }
        }

        static IExpression IntegerLiteral(string stText, TypeClass tc)
        {
            stText = stText.Replace("_", "");
            int nHash = stText.IndexOf('#');
            ulong ulValue = nHash < 0 ? ulong.Parse(stText, CultureInfo.InvariantCulture)
                : Convert.ToUInt64(stText.Substring(nHash + 1), int.Parse(stText.Substring(0, nHash), CultureInfo.InvariantCulture));
            if (tc == TypeClass.None)
                tc = ulValue <= int.MaxValue ? TypeClass.DInt : ulValue <= long.MaxValue ? TypeClass.LInt : TypeClass.ULInt;
            LiteralValue value = tc == TypeClass.ULInt ? new LiteralValue(ulValue) : new LiteralValue((long)ulValue);
            return new LiteralExpression(value, new CompiledType(tc));
        }

        /// <summary>A name with its components and indices, or an X_TO_Y conversion of an expression.</summary>
        IExpression ParseName(string stName)
        {
            IToken token;
            _scanner.GetNext(out token);
            int nTo = stName.IndexOf("_TO_", StringComparison.OrdinalIgnoreCase);
            TypeClass from, to;
            if (nTo > 0 && token.Type == TokenType.Operator && _scanner.GetOperator(token) == Operator.OpenParen &&
                Enum.TryParse(stName.Substring(0, nTo), true, out from) && Enum.TryParse(stName.Substring(nTo + 4), true, out to))
            {
                IExpression operand = ParseBinary(0);
                Expect(Operator.CloseParen);
                return new ConversionExpression(from, to, operand);
            }
            IExpression exp = new VariableExpression(new Variable(stName, null, null), -1);
            while (true)
            {
                Operator op = token.Type == TokenType.Operator ? _scanner.GetOperator(token) : Operator.None;
                if (op == Operator.Dot)
                {
                    if (_scanner.GetNext(out token) != TokenType.Identifier)
                        throw new FormatException(stName);
                    exp = new CompoAccessExpression(exp, new VariableExpression(new Variable(_scanner.GetTokenText(token), null, null), -1));
                }
                else if (op == Operator.LeftSquareBracket)
                {
                    var accesses = new List<IExpression> { ParseBinary(0) };
                    IToken sep;
                    while (_scanner.GetNext(out sep) == TokenType.Operator && _scanner.GetOperator(sep) == Operator.Comma)
                        accesses.Add(ParseBinary(0));
                    if (sep.Type != TokenType.Operator || _scanner.GetOperator(sep) != Operator.RightSquareBracket)
                        throw new FormatException(stName);
                    exp = new IndexAccessExpression(exp, accesses.ToArray());
                }
                else
                {
                    _scanner.SetPosition(token);
                    return exp;
                }
                _scanner.GetNext(out token);
            }
        }

        void Expect(Operator op)
        {
            IToken token;
            if (_scanner.GetNext(out token) != TokenType.Operator || _scanner.GetOperator(token) != op)
                throw new FormatException(op.ToString());
        }

        /// <summary>
        /// Reads a type declaration of elementary types, STRING/WSTRING with an optional length
        /// and ARRAY [lower..upper, ...] OF a type with literal borders; null for anything else
        /// (a user-defined type, a pointer).
        /// </summary>
        public ICompiledType ParseTypeDeclaration()
        {
            var text = new StringBuilder();
            IToken token;
            while (_scanner.GetNext(out token) != TokenType.Null && token.Type != TokenType.EndOfText)
                text.Append(_scanner.GetTokenText(token)).Append(' ');
            return ParseType(text.ToString().Trim());
        }

        static readonly Dictionary<string, TypeClass> s_elementary = new Dictionary<string, TypeClass>(StringComparer.OrdinalIgnoreCase)
        {
            { "BOOL", TypeClass.Bool }, { "BIT", TypeClass.Bit }, { "BYTE", TypeClass.Byte }, { "WORD", TypeClass.Word }, { "DWORD", TypeClass.DWord },
            { "LWORD", TypeClass.LWord }, { "SINT", TypeClass.SInt }, { "INT", TypeClass.Int }, { "DINT", TypeClass.DInt },
            { "LINT", TypeClass.LInt }, { "USINT", TypeClass.USInt }, { "UINT", TypeClass.UInt }, { "UDINT", TypeClass.UDInt },
            { "ULINT", TypeClass.ULInt }, { "REAL", TypeClass.Real }, { "LREAL", TypeClass.LReal }, { "TIME", TypeClass.Time },
            { "LTIME", TypeClass.LTime }, { "DATE", TypeClass.Date }, { "DATE_AND_TIME", TypeClass.DateAndTime }, { "DT", TypeClass.DateAndTime },
            { "TIME_OF_DAY", TypeClass.TimeOfDay }, { "TOD", TypeClass.TimeOfDay }
        };

        internal static ICompiledType ParseType(string stType)
        {
            Match array = Regex.Match(stType, @"^ARRAY\s*\[(.*)\]\s*OF\s+(.+)$", RegexOptions.IgnoreCase);
            if (array.Success)
            {
                ICompiledType element = ParseType(array.Groups[2].Value.Trim());
                var dimensions = new List<IArrayDimension>();
                foreach (string stDimension in array.Groups[1].Value.Split(','))
                {
                    Match borders = Regex.Match(stDimension, @"^\s*(-?\s*\d+)\s*\.\s*\.\s*(-?\s*\d+)\s*$");
                    if (!borders.Success)
                        return null;
                    dimensions.Add(new ArrayDimension(int.Parse(borders.Groups[1].Value.Replace(" ", "")), int.Parse(borders.Groups[2].Value.Replace(" ", ""))));
                }
                return element == null ? null : new ArrayType(element, dimensions.ToArray());
            }
            Match str = Regex.Match(stType, @"^(W?STRING)\s*(?:[\(\[]\s*(\d+)\s*[\)\]])?$", RegexOptions.IgnoreCase);
            if (str.Success)
                return new StringType(str.Groups[1].Value.Length == 7 ? TypeClass.WString : TypeClass.String,
                    str.Groups[2].Success ? int.Parse(str.Groups[2].Value) : (int?)null);
            TypeClass tc;
            return s_elementary.TryGetValue(stType, out tc) ? new CompiledType(tc) : null;
        }

        /// <summary>
        /// Reads statements of expressions and assignments (a := b), each ended by ";" or the end of
        /// the text, into a sequence; null when one is no expression.
        /// </summary>
        public ISequenceStatement ParseStatement()
        {
            var sequence = new SequenceStatement();
            IToken token;
            while (_scanner.GetNext(out token) != TokenType.Null && token.Type != TokenType.EndOfText)
            {
                _scanner.SetPosition(token);
                IExpression expression = ParseExpression();
                if (expression == null)
                    return null;
                _scanner.GetNext(out token);
                if (token.Type == TokenType.Operator && _scanner.GetOperator(token) == Operator.Assign)
                {
                    IExpression value = ParseExpression();
                    if (value == null)
                        return null;
                    expression = new AssignmentExpression(expression, value);
                    _scanner.GetNext(out token);
                }
                sequence.AddStatement(new ExpressionStatement(expression));
                if (token.Type != TokenType.Null && !(token.Type == TokenType.Operator && _scanner.GetOperator(token) == Operator.Semicolon))
                    return null;
            }
            return sequence;
        }

        /// <summary>The signature of a POU's declaration, read as the precompile contexts read them.</summary>
        public ISignature ParseInterface()
        {
            return PreCompileContext.Parse(Guid.Empty, ((Scanner)_scanner).Text, string.Empty, null, null);
        }

        /// <summary>The signature of a global variable list's declaration, under the name given.</summary>
        public object ParseGlobalVarlist(string stName)
        {
            return PreCompileContext.Parse(Guid.Empty, ((Scanner)_scanner).Text, string.Empty, null, stName);
        }

        static readonly Dictionary<string, VarFlag> s_sections = new Dictionary<string, VarFlag>(StringComparer.OrdinalIgnoreCase)
        {
            { "VAR", VarFlag.Local }, { "VAR_INPUT", VarFlag.Input }, { "VAR_OUTPUT", VarFlag.Output }, { "VAR_IN_OUT", VarFlag.InOut },
            { "VAR_GLOBAL", VarFlag.Global }, { "VAR_STAT", VarFlag.Static }, { "VAR_TEMP", VarFlag.Temp }
        };

        /// <summary>
        /// Reads the VAR ... END_VAR sections of a declaration (keywords are operator tokens of the
        /// scanner; a header before the sections is passed over)
        /// into a sequence of one declaration list statement per section; each declaration
        /// "a, b : TYPE := init;" keeps its names, its type and its initialization as written.
        /// </summary>
        public IStatement ParseVariableDeclarationList()
        {
            var sequence = new SequenceStatement();
            VariableDeclarationListStatement section = null;
            var names = new List<IExpression>();
            StringBuilder type = null, init = null;
            int nEnd = 0;
            IToken token;
            while (_scanner.GetNext(out token) != TokenType.Null && token.Type != TokenType.EndOfText)
            {
                if (token.Type == TokenType.Comment || token.Type == TokenType.Pragma)
                    continue;
                string stText = _scanner.GetTokenText(token);
                Operator op = token.Type == TokenType.Operator ? _scanner.GetOperator(token) : Operator.None;
                VarFlag flag;
                if (section == null)
                {
                    if (s_sections.TryGetValue(stText, out flag))
                        section = new VariableDeclarationListStatement(flag);
                }
                else if (type == null && string.Equals(stText, "END_VAR", StringComparison.OrdinalIgnoreCase))
                {
                    sequence.AddStatement(section);
                    section = null;
                }
                else if (type == null && names.Count == 0 &&
                    (string.Equals(stText, "CONSTANT", StringComparison.OrdinalIgnoreCase) || string.Equals(stText, "RETAIN", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(stText, "PERSISTENT", StringComparison.OrdinalIgnoreCase)))
                {
                }
                else if (type == null && token.Type == TokenType.Identifier)
                    names.Add(new VariableExpression(new Variable(stText, null, null), -1));
                else if (type == null && op == Operator.Colon)
                    type = new StringBuilder();
                else if (type != null && op == Operator.Semicolon)
                {
                    string stType = type.ToString().Trim();
                    ICompiledType parsed = ParseType(stType);
                    section.Add(new VariableDeclarationStatement(names.ToArray(), new DeclaredType(parsed == null ? TypeClass.Userdef : parsed.Class, stType),
                        init == null ? null : init.ToString().Trim()));
                    names.Clear();
                    type = init = null;
                }
                else if (type != null && init == null && op == Operator.Assign)
                    init = new StringBuilder();
                else if (init != null)
                    init.Append(init.Length > 0 && token.SourceOffset > nEnd ? " " : "").Append(stText);
                else if (type != null)
                    type.Append(type.Length > 0 && token.SourceOffset > nEnd ? " " : "").Append(stText);
                nEnd = token.SourceOffset + stText.Length;
            }
            return sequence;
        }
    }
}
