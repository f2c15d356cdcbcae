// Stand-in for the platform's language model: a plain scanner for structured text. Keywords and
// punctuation are Operator tokens, names Identifier tokens, "%IX0.0" LocatedVariable tokens; comments
// and pragmas are returned only when asked for, and the end of the text is a Null token. Integer,
// TIME and LTIME literals are read back as values through GetInteger, GetDuration and GetLDuration.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class Scanner : IScanner
    {
        static readonly Dictionary<string, Operator> s_keywords = new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase)
        {
            { "VAR", Operator.VarBegin }, { "VAR_INPUT", Operator.VarInput }, { "VAR_OUTPUT", Operator.VarOutput },
            { "VAR_IN_OUT", Operator.VarInOut }, { "VAR_GLOBAL", Operator.VarGlobal }, { "VAR_EXTERNAL", Operator.VarExternal },
            { "VAR_ACCESS", Operator.VarAccess }, { "VAR_AUTO", Operator.VarAuto }, { "VAR_TEMP", Operator.VarTemp },
            { "VAR_STAT", Operator.VarStat }, { "VAR_CONFIG", Operator.VarConfig }, { "VAR_INST", Operator.VarInst },
            { "END_VAR", Operator.EndVar }, { "CONSTANT", Operator.Constant }, { "RETAIN", Operator.Retain },
            { "PERSISTENT", Operator.Persistent }, { "AT", Operator.At }, { "FUNCTION", Operator.Function },
            { "FUNCTION_BLOCK", Operator.FunctionBlock }, { "PROGRAM", Operator.Program }, { "TYPE", Operator.Type },
            { "METHOD", Operator.Method }, { "PROPERTY", Operator.Property }, { "ACTION", Operator.Action },
            { "STRUCT", Operator.Struct }, { "INTERFACE", Operator.Interface }, { "PUBLIC", Operator.Public },
            { "PRIVATE", Operator.Private }, { "PROTECTED", Operator.Protected }, { "INTERNAL", Operator.Internal },
            { "ABSTRACT", Operator.Abstract }, { "FINAL", Operator.Final }, { "EXTENDS", Operator.Extends },
            { "IMPLEMENTS", Operator.Implements },
        };

        static readonly Dictionary<string, Operator> s_punctuation = new Dictionary<string, Operator>
        {
            { ":=", Operator.Assign }, { ":", Operator.Colon }, { ";", Operator.Semicolon }, { ",", Operator.Comma },
            { "..", Operator.Range }, { ".", Operator.Dot }, { "(", Operator.OpenParen }, { ")", Operator.CloseParen },
            { "[", Operator.LeftSquareBracket }, { "]", Operator.RightSquareBracket }, { "+", Operator.Plus },
            { "-", Operator.Minus }, { "*", Operator.Mul }, { "/", Operator.Div }, { "=", Operator.Equal },
            { "<=", Operator.LessEqual }, { ">=", Operator.GreaterEqual }, { "<", Operator.Less }, { ">", Operator.Greater },
            { "^", Operator.Dereference },
        };

        string _stText;

        /// <summary>The text scanned (the parser stand-in reads declarations from it whole).</summary>
        internal string Text
        {
            get { return _stText; }
        }
        int _nPos;
        int _nCountedTo;
        int _nCountedLines;
        readonly bool _bComments;
        readonly bool _bPragmas;

        public Scanner(string stText, bool bComments, bool bPragmas)
        {
            Initialize(stText);
            _bComments = bComments;
            _bPragmas = bPragmas;
        }

        public bool AllowMultipleUnderlines { get; set; }

        public bool IncludeWhitespaces { get; set; }

        public int SourceOffset
        {
            get { return _nPos; }
        }

        public void Initialize(string stText)
        {
            _stText = stText ?? string.Empty;
            _nPos = _nCountedTo = _nCountedLines = 0;
        }

        public TokenType GetNext(out IToken token)
        {
            Token next;
            do
            {
                next = Read();
            }
            while ((next.Type == TokenType.Comment && !_bComments) || (next.Type == TokenType.Pragma && !_bPragmas) ||
                (next.Type == TokenType.Whitespace && !IncludeWhitespaces));
            token = next;
            return next.Type;
        }

        /// <summary>
        /// The length of the next token when it has that type, else -1; with bEntire the token must
        /// also end the text.
        /// </summary>
        public int Match(TokenType type, bool bEntire, out IToken token)
        {
            bool bWhitespaces = IncludeWhitespaces;
            IncludeWhitespaces = false;
            try
            {
                IToken rest;
                if (GetNext(out token) != type || (bEntire && GetNext(out rest) != TokenType.Null))
                    return -1;
                return token.Length;
            }
            finally
            {
                IncludeWhitespaces = bWhitespaces;
            }
        }

        public Operator GetOperator(IToken token)
        {
            Token t = token as Token;
            return t == null ? Operator.None : t.Operator;
        }

        public void SetPosition(IToken token)
        {
            _nPos = token.SourceOffset;
        }

        public string GetIdentifier(IToken token)
        {
            return GetTokenText(token);
        }

        public string GetTokenText(IToken token)
        {
            return _stText.Substring(token.SourceOffset, token.Length);
        }

        Token Read()
        {
            int nStart = _nPos;
            if (nStart >= _stText.Length)
                return Make(TokenType.Null, Operator.None, nStart);
            char c = _stText[nStart];
            if (char.IsWhiteSpace(c))
            {
                while (_nPos < _stText.Length && char.IsWhiteSpace(_stText[_nPos]))
                    _nPos++;
                return Make(TokenType.Whitespace, Operator.None, nStart);
            }
            if (Follows("(*") || Follows("/*"))
            {
                int nEnd = _stText.IndexOf(c == '(' ? "*)" : "*/", nStart + 2, StringComparison.Ordinal);
                _nPos = nEnd < 0 ? _stText.Length : nEnd + 2;
                return Make(TokenType.Comment, Operator.None, nStart);
            }
            if (Follows("//"))
            {
                while (_nPos < _stText.Length && _stText[_nPos] != '\n' && _stText[_nPos] != '\r')
                    _nPos++;
                return Make(TokenType.Comment, Operator.None, nStart);
            }
            if (c == '{')
            {
                int nEnd = _stText.IndexOf('}', nStart);
                _nPos = nEnd < 0 ? _stText.Length : nEnd + 1;
                return Make(TokenType.Pragma, Operator.None, nStart);
            }
            if (c == '\'' || c == '"')
            {
                int nEnd = _stText.IndexOf(c, nStart + 1);
                _nPos = nEnd < 0 ? _stText.Length : nEnd + 1;
                return Make(nEnd < 0 ? TokenType.Error : c == '\'' ? TokenType.SingleByteStringLiteral : TokenType.DoubleByteStringLiteral, Operator.None, nStart);
            }
            if (c == '%')
            {
                _nPos++;
                while (_nPos < _stText.Length && (char.IsLetterOrDigit(_stText[_nPos]) || _stText[_nPos] == '.' || _stText[_nPos] == '*'))
                    _nPos++;
                return Make(_nPos - nStart > 1 ? TokenType.LocatedVariable : TokenType.Error, Operator.None, nStart);
            }
            if (char.IsDigit(c))
            {
                while (_nPos < _stText.Length && (char.IsLetterOrDigit(_stText[_nPos]) || _stText[_nPos] == '_' || _stText[_nPos] == '#'))
                    _nPos++;
                bool bReal = _nPos + 1 < _stText.Length && _stText[_nPos] == '.' && char.IsDigit(_stText[_nPos + 1]);
                if (bReal)
                {
                    _nPos++;
                    while (_nPos < _stText.Length && (char.IsLetterOrDigit(_stText[_nPos]) || _stText[_nPos] == '_'))
                        _nPos++;
                }
                return Make(bReal ? TokenType.RealLiteral : TokenType.IntegerLiteral, Operator.None, nStart);
            }
            if (char.IsLetter(c) || c == '_')
            {
                while (_nPos < _stText.Length && (char.IsLetterOrDigit(_stText[_nPos]) || _stText[_nPos] == '_'))
                    _nPos++;
                if (_nPos < _stText.Length && _stText[_nPos] == '#')
                {
                    // a typed literal such as T#1s or INT#5
                    while (_nPos < _stText.Length && (char.IsLetterOrDigit(_stText[_nPos]) || "#_.:-".IndexOf(_stText[_nPos]) >= 0))
                        _nPos++;
                    return Make(TypedLiteralType(_stText.Substring(nStart, _nPos - nStart)), Operator.None, nStart);
                }
                string stWord = _stText.Substring(nStart, _nPos - nStart);
                Operator op;
                if (s_keywords.TryGetValue(stWord, out op))
                    return Make(TokenType.Operator, op, nStart);
                bool bValid = AllowMultipleUnderlines || (!stWord.Contains("__") && !stWord.EndsWith("_"));
                return Make(bValid ? TokenType.Identifier : TokenType.Error, Operator.None, nStart);
            }
            foreach (int nLength in new[] { 2, 1 })
            {
                Operator op;
                if (nStart + nLength <= _stText.Length && s_punctuation.TryGetValue(_stText.Substring(nStart, nLength), out op))
                {
                    _nPos += nLength;
                    return Make(TokenType.Operator, op, nStart);
                }
            }
            _nPos++;
            return Make(TokenType.Operator, Operator.Unknown, nStart);
        }

        bool Follows(string st)
        {
            return string.CompareOrdinal(_stText, _nPos, st, 0, st.Length) == 0;
        }

        Token Make(TokenType type, Operator op, int nStart)
        {
            // Lines are counted on from the last token; a position set back counts from the start.
            if (nStart < _nCountedTo)
                _nCountedTo = _nCountedLines = 0;
            for (; _nCountedTo < nStart; _nCountedTo++)
                if (_stText[_nCountedTo] == '\n')
                    _nCountedLines++;
            return new Token(type, op, nStart, _nPos - nStart, _nCountedLines) { Text = _stText.Substring(nStart, _nPos - nStart) };
        }

        /// <summary>
        /// The value of an integer literal (TYPE#, a sign after it, BASE# with 2, 8 or 16, '_'
        /// between digits); op is the type it names.
        /// </summary>
        public void GetInteger(IToken token, out ulong uiValue, out bool bNegative, out Operator op, out bool bOverflow)
        {
            string st = GetTokenText(token).Replace("_", "");
            uiValue = 0;
            bNegative = false;
            bOverflow = false;
            op = default(Operator);
            int nHash = st.IndexOf('#');
            if (nHash > 0 && !char.IsDigit(st[0]))
            {
                Enum.TryParse(st.Substring(0, nHash), true, out op);
                st = st.Substring(nHash + 1);
            }
            if (st.StartsWith("-") || st.StartsWith("+"))
            {
                bNegative = st[0] == '-';
                st = st.Substring(1);
            }
            int nBase = 10;
            nHash = st.IndexOf('#');
            if (nHash > 0)
            {
                nBase = int.Parse(st.Substring(0, nHash), CultureInfo.InvariantCulture);
                st = st.Substring(nHash + 1);
            }
            foreach (char c in st)
            {
                ulong uiDigit = (ulong)Convert.ToInt32(c.ToString(), 16);
                if (uiValue > (ulong.MaxValue - uiDigit) / (ulong)nBase)
                {
                    bOverflow = true;
                    return;
                }
                uiValue = uiValue * (ulong)nBase + uiDigit;
            }
        }

        /// <summary>An integer literal with its type prefix (none: an empty list) and whether it is written with base 16 or 8.</summary>
        public void GetInteger(IToken token, out ulong uiValue, out bool bSigned, out Operator?[] prefix, out bool bHexOrOctalPrefix)
        {
            Operator op;
            bool bOverflow;
            GetInteger(token, out uiValue, out bSigned, out op, out bOverflow);
            prefix = op == default(Operator) ? new Operator?[0] : new Operator?[] { op };
            string st = GetTokenText(token);
            bHexOrOctalPrefix = st.Contains("16#") || st.Contains("8#");
        }

        /// <summary>A real literal with its type prefix (none: an empty list); a real has no base prefix.</summary>
        public void GetReal(IToken token, out double val, out Operator?[] prefix, out bool bHexOrOctalPrefix)
        {
            string st = GetTokenText(token).Replace("_", "");
            Operator op = default(Operator);
            int nHash = st.IndexOf('#');
            if (nHash > 0)
            {
                Enum.TryParse(st.Substring(0, nHash), true, out op);
                st = st.Substring(nHash + 1);
            }
            prefix = op == default(Operator) ? new Operator?[0] : new Operator?[] { op };
            bHexOrOctalPrefix = false;
            val = double.Parse(st, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The text of a keyword or punctuation operator; a data type by its upper-case name.</summary>
        public string GetOperatorText(Operator op)
        {
            foreach (var table in new[] { s_keywords, s_punctuation })
                foreach (var pair in table)
                    if (pair.Value == op)
                        return pair.Key;
            return op.ToString().ToUpperInvariant();
        }

        /// <summary>The nanoseconds of an LTIME literal.</summary>
        public void GetLDuration(IToken token, ref ulong ulNanoseconds, ref bool bOverflow)
        {
            decimal dNanoseconds;
            if (!ReadDuration(GetTokenText(token), out dNanoseconds) || dNanoseconds > ulong.MaxValue)
            {
                bOverflow = true;
                return;
            }
            ulNanoseconds = (ulong)dNanoseconds;
        }

        /// <summary>The milliseconds of a TIME literal (T#1h2m3s4ms; the last part may have decimals).</summary>
        public void GetDuration(IToken token, ref uint uiMilliseconds, ref bool bOverflow)
        {
            decimal dNanoseconds;
            if (!ReadDuration(GetTokenText(token), out dNanoseconds) || dNanoseconds / 1000000m > uint.MaxValue)
            {
                bOverflow = true;
                return;
            }
            uiMilliseconds = (uint)(dNanoseconds / 1000000m);
        }

        static readonly Operator[] s_dataTypes =
        {
            Operator.Bool, Operator.Int, Operator.DInt, Operator.LInt, Operator.UInt, Operator.Word, Operator.Real,
            Operator.String, Operator.Time,
        };

        /// <summary>This scanner knows no conversion operators (X_TO_Y).</summary>
        public string[] GetConversionOperators()
        {
            return new string[0];
        }

        public Operator[] GetDataTypes()
        {
            return (Operator[])s_dataTypes.Clone();
        }

        /// <summary>The punctuation operators of structured text; the scanner reads no other language.</summary>
        public Operator[] GetOperators(PELTELOR.ElreVia.Core.Objects.IECLanguage language)
        {
            return language == PELTELOR.ElreVia.Core.Objects.IECLanguage.ST ? s_punctuation.Values.Distinct().ToArray() : new Operator[0];
        }

        public Operator[] GetKeywords(PELTELOR.ElreVia.Core.Objects.IECLanguage language)
        {
            return language == PELTELOR.ElreVia.Core.Objects.IECLanguage.ST ? s_keywords.Values.Distinct().ToArray() : new Operator[0];
        }

        public void GetConversion(object token, ref Operator opSourceType, ref Operator opDestinationType)
        {
            throw new NotImplementedException();
        }

        public void GetReal(IToken t, ref double val, ref Operator exp, ref bool ovr)
        {
            throw new NotImplementedException();
        }

        public void GetTimeOfDay(object t, out DateTime val, out bool ovr)
        {
            throw new NotImplementedException();
        }

        public void GetDateAndTime(object t, out DateTime val, out bool ovr)
        {
            throw new NotImplementedException();
        }

        public void GetDate(object t, out DateTime val, out bool ovr)
        {
            throw new NotImplementedException();
        }

        public bool GetBoolean(object t)
        {
            string st = GetTokenText((IToken)t);
            return st.EndsWith("TRUE", StringComparison.OrdinalIgnoreCase) || st.EndsWith("1");
        }

        /// <summary>The keyword of an operator, as the one-argument form gives it.</summary>
        public string GetOperatorText(object pOUType, bool arg1)
        {
            return GetOperatorText((Operator)pOUType);
        }

        public void GetDirectVariable(object idtoken, out DirectVariableLocation location, out DirectVariableSize size, out int[] indices, out bool isIncomplete)
        {
            throw new NotImplementedException();
        }

        /// <summary>T# and TIME# are TIME literals, LT# and LTIME# LTIME ones, INT#5 an integer (INT#x an error).</summary>
        static TokenType TypedLiteralType(string stLiteral)
        {
            int nHash = stLiteral.IndexOf('#');
            switch (stLiteral.Substring(0, nHash).ToUpperInvariant())
            {
                case "T":
                case "TIME":
                    return TokenType.TimeLiteral;
                case "LT":
                case "LTIME":
                    return TokenType.LtimeLiteral;
                case "SINT": case "INT": case "DINT": case "LINT": case "USINT": case "UINT": case "UDINT":
                case "ULINT": case "BYTE": case "WORD": case "DWORD": case "LWORD":
                    string stValue = stLiteral.Substring(nHash + 1).TrimStart('-', '+');
                    return stValue.Length > 0 && char.IsDigit(stValue[0]) && stValue.All(c => Uri.IsHexDigit(c) || c == '_' || c == '#')
                        ? TokenType.IntegerLiteral : TokenType.Error;
                default:
                    return TokenType.TypedLiteral;
            }
        }

        static bool ReadDuration(string stLiteral, out decimal dNanoseconds)
        {
            dNanoseconds = 0;
            string st = stLiteral.Substring(stLiteral.IndexOf('#') + 1).Replace("_", "").ToLowerInvariant();
            int i = 0;
            while (i < st.Length)
            {
                int nStart = i;
                while (i < st.Length && (char.IsDigit(st[i]) || st[i] == '.'))
                    i++;
                decimal dValue;
                if (i == nStart || !decimal.TryParse(st.Substring(nStart, i - nStart), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dValue))
                    return false;
                decimal dUnit;
                if (st.Substring(i).StartsWith("ms")) { dUnit = 1000000m; i += 2; }
                else if (st.Substring(i).StartsWith("us")) { dUnit = 1000m; i += 2; }
                else if (st.Substring(i).StartsWith("ns")) { dUnit = 1m; i += 2; }
                else if (i < st.Length && st[i] == 'd') { dUnit = 86400000000000m; i++; }
                else if (i < st.Length && st[i] == 'h') { dUnit = 3600000000000m; i++; }
                else if (i < st.Length && st[i] == 'm') { dUnit = 60000000000m; i++; }
                else if (i < st.Length && st[i] == 's') { dUnit = 1000000000m; i++; }
                else return false;
                dNanoseconds += dValue * dUnit;
            }
            return st.Length > 0;
        }
    }
}
