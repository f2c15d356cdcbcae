// Stand-in for the scanner of the platform's compiler (IScanner): splits IEC 61131-3 text into
// identifiers, keywords and symbols (operator tokens), integer, real, TIME and LTIME literals,
// strings, white space (returned only when IncludeWhitespaces is set; comments and pragmas count
// as white space) and the end of the text. The literals are read back as values through
// GetInteger, GetDuration and GetLDuration. The other members of IScanner are not written.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class Scanner : IScanner
    {
        static readonly Dictionary<string, Operator> s_keywords = new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase)
        {
            { "PROGRAM", Operator.Program }, { "FUNCTION", Operator.Function }, { "FUNCTION_BLOCK", Operator.FunctionBlock },
            { "VAR", Operator.Var }, { "VAR_INPUT", Operator.VarInput }, { "VAR_OUTPUT", Operator.VarOutput },
            { "VAR_IN_OUT", Operator.VarInOut }, { "END_VAR", Operator.END_VAR },
        };

        static readonly Dictionary<string, Operator> s_symbols = new Dictionary<string, Operator>
        {
            { ":=", Operator.Assign }, { ".", Operator.Dot }, { ",", Operator.Comma }, { ":", Operator.Colon },
            { ";", Operator.Semicolon }, { "+", Operator.Plus }, { "-", Operator.Minus },
        };

        static readonly HashSet<string> s_integerTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SINT", "INT", "DINT", "LINT", "USINT", "UINT", "UDINT", "ULINT", "BYTE", "WORD", "DWORD", "LWORD"
        };

        string _stText = string.Empty;
        int _nPos;

        public Scanner(string stText)
        {
            Initialize(stText);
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
            _nPos = 0;
        }

        public void SetPosition(IToken token)
        {
            _nPos = token.SourceOffset;
        }

        public TokenType GetNext(out IToken token)
        {
            Token t;
            do
                t = Scan();
            while (t.Type == TokenType.Whitespace && !IncludeWhitespaces);
            token = t;
            return t.Type;
        }

        /// <summary>
        /// The length of the next token when it has that type, else 0; with bEntire the token must
        /// also end the text.
        /// </summary>
        public int Match(TokenType type, bool bEntire, out IToken token)
        {
            bool bWhitespaces = IncludeWhitespaces;
            IncludeWhitespaces = false;
            try
            {
                IToken rest;
                if (GetNext(out token) != type || (bEntire && GetNext(out rest) != TokenType.EOF))
                    return 0;
                return token.Length;
            }
            finally
            {
                IncludeWhitespaces = bWhitespaces;
            }
        }

        public string GetTokenText(IToken token)
        {
            return ((Token)token).Text;
        }

        public string GetIdentifier(IToken token)
        {
            return ((Token)token).Text;
        }

        public Operator GetOperator(IToken token)
        {
            return ((Token)token).Operator;
        }

        /// <summary>
        /// The value of an integer literal (TYPE#, a sign after it, BASE# with 2, 8 or 16, '_'
        /// between digits); op is the type it names.
        /// </summary>
        public void GetInteger(IToken token, out ulong uiValue, out bool bNegative, out Operator op, out bool bOverflow)
        {
            string st = ((Token)token).Text.Replace("_", "");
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

        /// <summary>The milliseconds of a TIME literal (T#1h2m3s4ms; the last part may have decimals).</summary>
        public void GetDuration(IToken token, ref uint uiMilliseconds, ref bool bOverflow)
        {
            decimal dNanoseconds;
            if (!ReadDuration(((Token)token).Text, out dNanoseconds) || dNanoseconds / 1000000m > uint.MaxValue)
            {
                bOverflow = true;
                return;
            }
            uiMilliseconds = (uint)(dNanoseconds / 1000000m);
        }

        /// <summary>The nanoseconds of an LTIME literal.</summary>
        public void GetLDuration(IToken token, ref ulong ulNanoseconds, ref bool bOverflow)
        {
            decimal dNanoseconds;
            if (!ReadDuration(((Token)token).Text, out dNanoseconds) || dNanoseconds > ulong.MaxValue)
            {
                bOverflow = true;
                return;
            }
            ulNanoseconds = (ulong)dNanoseconds;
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

        Token Scan()
        {
            int nStart = _nPos;
            if (_nPos >= _stText.Length)
                return new Token(TokenType.EOF, _stText, nStart, nStart);
            char c = _stText[_nPos];
            if (char.IsWhiteSpace(c) || StartsWith("(*") || StartsWith("//") || c == '{')
            {
                while (_nPos < _stText.Length && SkipBlank())
                {
                }
                return new Token(TokenType.Whitespace, _stText, nStart, _nPos);
            }
            if (char.IsLetter(c) || c == '_')
            {
                string stWord = ReadWhile(ch => char.IsLetterOrDigit(ch) || ch == '_');
                if (_nPos < _stText.Length && _stText[_nPos] == '#')
                {
                    TokenType literal = TimeLiteralType(stWord);
                    if (literal != TokenType.None)
                    {
                        _nPos++;
                        ReadWhile(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.');
                        return new Token(literal, _stText, nStart, _nPos);
                    }
                    if (s_integerTypes.Contains(stWord))
                    {
                        _nPos++;
                        if (_nPos < _stText.Length && (_stText[_nPos] == '-' || _stText[_nPos] == '+'))
                            _nPos++;
                        return ReadNumber(nStart);
                    }
                }
                Operator op;
                if (s_keywords.TryGetValue(stWord, out op))
                    return new Token(TokenType.Operator, _stText, nStart, _nPos) { Operator = op };
                return new Token(TokenType.Identifier, _stText, nStart, _nPos);
            }
            if (char.IsDigit(c))
                return ReadNumber(nStart);
            if (c == '\'' || c == '"')
            {
                _nPos++;
                while (_nPos < _stText.Length && _stText[_nPos] != c)
                    _nPos += _stText[_nPos] == '$' ? 2 : 1;
                _nPos = Math.Min(_nPos + 1, _stText.Length);
                return new Token(TokenType.StringLiteral, _stText, nStart, _nPos);
            }
            foreach (KeyValuePair<string, Operator> symbol in s_symbols)
            {
                if (StartsWith(symbol.Key))
                {
                    _nPos += symbol.Key.Length;
                    return new Token(TokenType.Operator, _stText, nStart, _nPos) { Operator = symbol.Value };
                }
            }
            _nPos++;
            return new Token(TokenType.Error, _stText, nStart, _nPos);
        }

        static TokenType TimeLiteralType(string stWord)
        {
            switch (stWord.ToUpperInvariant())
            {
                case "T":
                case "TIME":
                    return TokenType.TimeLiteral;
                case "LT":
                case "LTIME":
                    return TokenType.LtimeLiteral;
                default:
                    return TokenType.None;
            }
        }

        /// <summary>Digits, BASE#digits, or a real number with its fraction and exponent.</summary>
        Token ReadNumber(int nStart)
        {
            if (ReadWhile(ch => char.IsDigit(ch) || ch == '_').Length == 0)
                return new Token(TokenType.Error, _stText, nStart, _nPos);
            if (StartsWith("#"))
            {
                _nPos++;
                ReadWhile(ch => Uri.IsHexDigit(ch) || ch == '_');
                return new Token(TokenType.IntegerLiteral, _stText, nStart, _nPos);
            }
            if (_nPos + 1 < _stText.Length && _stText[_nPos] == '.' && char.IsDigit(_stText[_nPos + 1]))
            {
                _nPos++;
                ReadWhile(ch => char.IsDigit(ch) || ch == '_');
                if (_nPos < _stText.Length && char.ToUpperInvariant(_stText[_nPos]) == 'E')
                {
                    _nPos++;
                    if (_nPos < _stText.Length && (_stText[_nPos] == '-' || _stText[_nPos] == '+'))
                        _nPos++;
                    ReadWhile(char.IsDigit);
                }
                return new Token(TokenType.RealLiteral, _stText, nStart, _nPos);
            }
            return new Token(TokenType.IntegerLiteral, _stText, nStart, _nPos);
        }

        /// <summary>Skips one blank, comment or pragma; false at anything else.</summary>
        bool SkipBlank()
        {
            if (char.IsWhiteSpace(_stText[_nPos]))
                _nPos++;
            else if (StartsWith("(*"))
                SkipTo("*)");
            else if (StartsWith("//"))
                SkipTo("\n");
            else if (_stText[_nPos] == '{')
                SkipTo("}");
            else
                return false;
            return true;
        }

        void SkipTo(string stEnd)
        {
            int n = _stText.IndexOf(stEnd, _nPos + 1, StringComparison.Ordinal);
            _nPos = n < 0 ? _stText.Length : n + stEnd.Length;
        }

        bool StartsWith(string st)
        {
            return string.CompareOrdinal(_stText, _nPos, st, 0, st.Length) == 0;
        }

        string ReadWhile(Func<char, bool> accept)
        {
            int nStart = _nPos;
            while (_nPos < _stText.Length && accept(_stText[_nPos]))
                _nPos++;
            return _stText.Substring(nStart, _nPos - nStart);
        }

        class Token : IToken
        {
            public Token(TokenType type, string stSource, int nStart, int nEnd)
            {
                Type = type;
                Text = stSource.Substring(nStart, nEnd - nStart);
                SourceOffset = nStart;
            }

            public TokenType Type { get; private set; }

            public string Text { get; private set; }

            public Operator Operator { get; set; }

            public int Length
            {
                get { return Text.Length; }
            }

            public int SourceOffset { get; private set; }

            public object SourceLine
            {
                get { return null; }
            }

            public override string ToString()
            {
                return Text;
            }
        }

        public string GetOperatorText(Operator op)
        {
            throw new NotImplementedException();
        }

        public string[] GetConversionOperators()
        {
            throw new NotImplementedException();
        }

        public Operator[] GetDataTypes()
        {
            throw new NotImplementedException();
        }

        public Operator[] GetOperators(object sT)
        {
            throw new NotImplementedException();
        }

        public Operator[] GetKeywords(object sT)
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public string GetOperatorText(object pOUType, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void GetDirectVariable(object idtoken, out DirectVariableLocation location, out DirectVariableSize size, out int[] indices, out bool isIncomplete)
        {
            throw new NotImplementedException();
        }
    }
}
