/*
 * Recursive-descent helpers that read tokens from the stream in an IParserArgs and turn them into
 * identifiers, qualified names, keywords, operators, literals, flag sets, enum values and value
 * lists. Each Parse method either consumes the matching token and returns true, or appends an
 * Error message to args.Messages and returns false without throwing. Peek methods only look at the
 * next token and never consume it or report errors. ParserArgs bundles the token stream, the
 * message list and the delegate that turns line, column and length into a source position. Msg is
 * the read-only record those errors are stored as.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    static class PH
    {
        /// <summary>
        /// Succeeds when no tokens remain or the next one is the EOF token, which is then consumed.
        /// Any other token is reported at its own position, and the stream is left unchanged.
        /// </summary>
        public static bool ParseEOI(IParserArgs args)
        {
            if (!IsEOI(args))
            {
                // Not end of input, create error message
                var t = args.Tokens.Peek();
                var sMsg = string.Format(Strings.Err_Prs_UnexpectedInput_1, t);
                Error(args, sMsg, t);
                return false;
            }
            if (args.Tokens.HasToken)
            {
                args.Tokens.Consume();
            }
            return true;
        }

        /// <summary>
        /// With an empty stream the Peek call is never reached, because the || short-circuits.
        /// </summary>
        public static bool IsEOI(IParserArgs args)
        {
            return !args.Tokens.HasToken || args.Tokens.Peek().TokenType == EMTokenType.ttEOF;
        }

        public static bool ParseID(IParserArgs args, string stExpectedText, out string stName)
        {
            IMTokenId tId;
            var fRes = ParseID(args, stExpectedText, out tId);
            // On failure the name is the empty string rather than null, so callers can always read
            // it.
            stName = fRes ? tId.Name : "";
            return fRes;
        }

        public static bool ParseID(IParserArgs args, string stExpectedText, out IMTokenId tId)
        {
            return ParseTokenWithType<IMTokenId>(args, stExpectedText, EMTokenType.ttID, out tId);
        }

        public static bool ParseQId(IParserArgs args, string stExpectedText, out string stName)
        {
            IMTokenId tIdFirst, tIdLast;
            return ParseQId(args, stExpectedText, out stName, out tIdFirst, out tIdLast);
        }

        /// <summary>
        /// Reads dotted names by recursion: for "a.b.c" the first call takes "a", sees ".", and
        /// recurses for "b.c", so stName is "a.b.c", tIdFirst is a and tIdLast is c. The same
        /// expected text is used for every segment.
        /// </summary>
        public static bool ParseQId(
            IParserArgs args,
            string stExpectedText,
            out string stName,
            out IMTokenId tIdFirst,
            out IMTokenId tIdLast
        )
        {
            tIdLast = null;

            if (!ParseID(args, stExpectedText, out tIdFirst))
            {
                stName = "";
                return false;
            }
            var stRest = "";
            if (PeekOP(args, "."))
            {
                // The dot is consumed before the recursive call, so if that call fails the dot and
                // the earlier segments stay consumed.
                args.Tokens.Consume(); // Consume "."
                IMTokenId tIdQ;
                if (!ParseQId(args, stExpectedText, out stRest, out tIdQ, out tIdLast))
                {
                    stName = "";
                    return false;
                }
            }
            else
            {
                // With no dot the name has a single segment, so the first and last tokens are the
                // same token.
                tIdLast = tIdFirst;
            }
            stName = tIdFirst.Name + (stRest == "" ? "" : "." + stRest);

            return true;
        }

        public static bool ParseKeyword(IParserArgs args, EMTokenType type)
        {
            IMToken t;
            return ParseKeyword(args, type, out t);
        }

        public static bool ParseKeyword(IParserArgs args, EMTokenType type, out IMToken t)
        {
            // The expected text shown in errors is built from the token type's own string form.
            return ParseTokenWithType<IMToken>(args, string.Format(Strings.Prs_Prod_Keyword_1, type), type, out t);
        }

        public static bool ParseOP(IParserArgs args, string stOp)
        {
            IMTokenOp t;
            return ParseOP(args, stOp, out t);
        }

        public static bool ParseOP(IParserArgs args, string stOp, out IMTokenOp t)
        {
            IMToken tRes;
            // The predicate is written on IMToken and the cast to IMTokenOp happens only after
            // success, because the operator text check needs the cast guarded by the type test.
            var fRes = ParseToken<IMToken>(
                args, 
                string.Format(Strings.Prs_Prod_Operator_1, stOp), 
                t_ => t_.TokenType == EMTokenType.ttOP && ((IMTokenOp)t_).Operator == stOp, // Test for both: type is OP AND operator has expected value 
                out tRes
            );
            t = fRes ? (IMTokenOp)tRes : null;
            return fRes;
        }

        public static bool ParseIntLit(IParserArgs args, out IMTokenIntLit tLit)
        {
            return ParseToken<IMTokenIntLit>(args, Strings.Prs_Prod_IntLit, IsIntLit, out tLit);
        }

        public static bool ParseStringLit(IParserArgs args, out IMTokenLit tLit)
        {
            return ParseToken<IMTokenLit>(args, Strings.Prs_Prod_StringLit, IsStringLit, out tLit);
        }

        public static bool ParseUntypedNumericLit(IParserArgs args, out IMTokenLit tNLit)
        {
            return ParseToken<IMTokenLit>(args, Strings.Prs_Prod_UntypedNumericLiteral, IsUntypedNumericLit, out tNLit);
        }

        /// <summary>
        /// Accepts only literal tokens whose Class is one of the two values named in the comments
        /// below. Any non-literal is rejected before the cast to IMTokenLit.
        /// </summary>
        public static bool IsUntypedNumericLit(IMToken t)
        {
            // 33 is the current TypeClass value of LitIntNegative, 35 of LiteralUndef
            if (t.TokenType == EMTokenType.ttLit)
            {
                var tLit = (IMTokenLit)t;
                return tLit.Class == (TypeClass)33  // hard-coded because LiteralUndefIntNegative was obsolete in 2.3.9.30
                    || tLit.Class == (TypeClass)35; // hard-coded because LiteralUndef was obsolete in 2.3.9.30
            }
            return false;
        }

        public static bool ParseLit(IParserArgs args, out IMTokenLit tLit)
        {
            return ParseTokenWithType<IMTokenLit>(args, Strings.Prs_Prod_Lit, EMTokenType.ttLit, out tLit);
        }

        public static bool IsIntLit(IMToken t)
        {
            // The type test also guarantees the later cast in ParseToken to IMTokenIntLit
            // succeeds.
            return t.TokenType == EMTokenType.ttLit && t is IMTokenIntLit;
        }

        public static bool IsStringLit(IMToken t)
        {
            // 16 is the current TypeClass value of LitString, 17 of LitWString
            if (t.TokenType == EMTokenType.ttLit)
            {
                var tLit = (IMTokenLit)t;
                return tLit.Class == (TypeClass)16  // hard-coded because LitString was obsolete in 2.3.9.30
                    || tLit.Class == (TypeClass)17; // hard-coded because LitWString was obsolete in 2.3.9.30
            }
            return false;
        }

        /// <summary>
        /// Parses one or more flag names joined by "|" and ORs their values. With flags {A:1, B:4},
        /// the input "A | B" gives ul1 = 1, ul2 = 4 and a result of 5. A repeated name is harmless
        /// because OR is idempotent.
        /// </summary>
        public static bool ParseFlags(IParserArgs args, IDictionary<string, ulong> flags, out ulong ulResult)
        {
            ulong ul1;
            if (!ParseFlag(args, flags, out ul1))
            {
                ulResult = 0;
                return false;
            }
            ulong ul2 = 0;
            if (PeekOP(args, "|"))
            {
                args.Tokens.Consume(); // Consume "|"
                // Recursion handles the rest of the chain, so a trailing "|" with no name after it
                // fails and the whole result becomes 0.
                if (!ParseFlags(args, flags, out ul2))
                {
                    ulResult = 0;
                    return false;
                }
            }
            ulResult = ul1 | ul2;
            return true;
        }

        private static bool ParseFlag(IParserArgs args, IDictionary<string, ulong /*flag values*/> flags, out ulong ulFlag)
        {
            IMTokenId tId;
            // The predicate checks that the token is an identifier and also a key of the
            // dictionary, so the lookup below cannot miss.
            if (!ParseToken(
                    args,
                    GetFlagExpectedMsg(flags),
                    t => { var tid = t as IMTokenId; return tid != null && flags.ContainsKey(tid.Name); },
                    out tId)
            )
            {
                ulFlag = 0;
                return false;
            }
            ulFlag = flags[tId.Name];
            return true;
        }

        /// <summary>
        /// Maps one identifier to its value in vals. On failure the result is -1, so callers should
        /// rely on the return value, because -1 may also be a legitimate enum value.
        /// </summary>
        public static bool ParseEnum(IParserArgs args, IDictionary<string /*enum values*/, long> vals, out long lResult)
        {
            IMTokenId tId;
            if (!ParseToken(
                    args,
                    GetEnumExpectedMsg(vals),
                    t => { var tid = t as IMTokenId; return tid != null && vals.ContainsKey(tid.Name); },
                    out tId)
            )
            {
                lResult = -1;
                return false;
            }
            lResult = vals[tId.Name];
            return true;
        }

        private static string GetEnumExpectedMsg(IDictionary<string, long> dvals)
        {
            // The error text lists every accepted name, taken from the dictionary keys.
            return string.Format(
                Strings.Prs_Prod_EnumValues_1,
                 ListH.ToStr<string>(dvals.Keys)
            );
        }

        private static string GetFlagExpectedMsg(IDictionary<string, ulong> flags)
        {
            return string.Format(
                Strings.Prs_Prod_FlagValues_1,
                ListH.ToStr<string>(flags.Keys)
            );
        }

        /// <summary>
        /// The caller must pick a T that every token of this type implements, or the cast in
        /// ParseToken throws.
        /// </summary>
        public static bool ParseTokenWithType<T>(IParserArgs args, string stExpectedText, EMTokenType type, out T tOut)
        {
            return ParseToken<T>(args, stExpectedText, t => t.TokenType == type, out tOut);
        }

        /// <summary>
        /// Central matcher that every Parse helper here goes through. At end of input it reports an
        /// error at the stream's current line and column with length 0, because there is no token
        /// to point at. When the predicate rejects a token, the error names the bad token and the
        /// expected text at that token's position. Only a match consumes a token.
        /// </summary>
        public static bool ParseToken<T>(
            IParserArgs args,
            string stExpectedText,
            Fun1<IMToken, bool> pred,
            out T tOut
        )
        {

            if (IsEOI(args))
            {
                var s = string.Format(Strings.Err_Prs_UnexpectedInput_1, stExpectedText);
                Error(args, s, args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0);
                tOut = default(T);
                return false;
            }
            if (!pred(args.Tokens.Peek()))
            {
                var tBad = args.Tokens.Peek();
                var s = string.Format(Strings.Err_Prs_UnexpectedTok_2, tBad, stExpectedText);
                Error(args, s, tBad);
                tOut = default(T);
                return false;
            }

            // The double cast via object lets the generic T be any token interface. It throws if
            // the predicate accepted a token that is not a T.
            tOut = (T)(object)args.Tokens.Peek();
            args.Tokens.Consume(); // Consume token

            return true;
        }

        /// <summary>
        /// Treats end of input as a successful empty match, returning true with tOut = default(T)
        /// and adding no message. Otherwise it behaves exactly like ParseToken.
        /// </summary>
        public static bool ParsePossiblyEmptyToken<T>(IParserArgs args, string stExpectedText, Fun1<IMToken, bool> pred, out T tOut)
        {
            if (IsEOI(args))
            {
                tOut = default(T);
                return true;
            }
            return ParseToken<T>(args, stExpectedText, pred, out tOut);
        }

        public static bool PeekOP(IParserArgs args, string stOp)
        {
            // The && stops non-operator tokens before the IMTokenOp cast. Unlike ParseToken, this
            // check does not treat the EOF token specially; it is just a non-matching type.
            return PeekToken(args, t => t.TokenType == EMTokenType.ttOP && ((IMTokenOp)t).Operator == stOp); // Test for both: type is OP AND operator has expected value 
        }

        public static bool PeekTokenByType(IParserArgs args, EMTokenType type)
        {
            return PeekTokenByTypes(args, type);
        }

        public static bool PeekTokenByTypes(IParserArgs args, params EMTokenType[] types)
        {
            // An index of -1 from FindFirstEqIdx is taken as "type not in the list". With no
            // arguments the list is empty, so the result is false.
            return args.Tokens.HasToken && Fun.FindFirstEqIdx(args.Tokens.Peek().TokenType, types) != -1;
        }

        public static bool PeekToken(IParserArgs args, Fun1<IMToken, bool> pred)
        {
            return args.Tokens.HasToken && pred(args.Tokens.Peek());
        }

        /// <summary>
        /// The three Error overloads narrow down in turn: token to position, then position to line,
        /// column and length. The last one builds the source position through the args delegate.
        /// </summary>
        public static void Error(IParserArgs args, string stMsg, IMToken t)
        {
            Error(args, stMsg, t.Pos);
        }

        public static void Error(IParserArgs args, string stMsg, ITokPos pos)
        {
            Error(args, stMsg, pos.Line, pos.Column, pos.Length);
        }

        public static void Error(IParserArgs args, string stMsg, int iLine, int iCol, int iLen)
        {
            args.Messages.Add(new Msg(ELogSeverity.Error, stMsg, args.CreateSourcePos(iLine, iCol, iLen)));
        }

        /// <summary>
        /// The span starts at the first token and ends at the end of the last one. For example,
        /// first at offset 10 and last at offset 20 with length 3 gives length 20 + 3 - 10 = 13,
        /// with line and column taken from the first token.
        /// </summary>
        private static ITokPos RangePos(ITokPos pFirst, ITokPos pLast)
        {
            return new TokPos(
                    pFirst.StartOffset,
                    pFirst.Line,
                    pFirst.Column,
                    pLast.StartOffset + pLast.Length - pFirst.StartOffset
                );
        }
        public static ITokPos RangePos(IMToken tFirst, IMToken tLast)
        {
            return RangePos(tFirst.Pos, tLast.Pos);
        }

        public static ISourcePos CreatePos(ParserArgs args, IMToken t)
        {
            return args.CreateSourcePos(t.Pos.Line, t.Pos.Column, t.Pos.Length);
        }

        public static ISourcePos CreatePos(ParserArgs args, IMToken tFirst, IMToken tLast)
        {
            var pos = RangePos(tFirst, tLast);
            return args.CreateSourcePos(pos.Line, pos.Column, pos.Length);
        }
        
        /// <summary>
        /// Collects a run of identifier, operator and literal tokens, one recursive call per token,
        /// and stops at the first token that is none of these. A comment as the first token gives
        /// an empty list with no message. At end of input, or with any other non-value first token,
        /// ParseVal still records an error even though an empty list is returned.
        /// </summary>
        public static IList<IMToken> ParseVals(ParserArgs args)
        {
            var ls = new List<IMToken>();

            IMToken t;
            if (
                   !PeekTokenByType(args, EMTokenType.ttComment)
                && ParseVal(args, out t)
            )
            {
                ls.Add(t);
                // Peeking before recursing means the run ends quietly at the first non-value, so
                // only the first token can raise an error.
                if (PeekVal(args))
                {
                    ls.AddRange(ParseVals(args));
                }
            }
            return ls;
        }

        private static bool ParseVal(ParserArgs args, out IMToken v)
        {
            return ParseToken<IMToken>(args, Strings.Prs_Prod_Val, IsVal, out v);
        }

        /// <summary>
        /// Keywords, comments, EOF and any other token type are not values.
        /// </summary>
        private static bool IsVal(IMToken t)
        {
            switch (t.TokenType)
            {
                case EMTokenType.ttID:
                case EMTokenType.ttOP:
                case EMTokenType.ttLit:
                    return true;

                default:
                    return false;
            }
        }

        private static bool PeekVal(ParserArgs args)
        {
            return PeekToken(args, IsVal);
        }
    }

    /// <summary>
    /// Plain holder passed to every helper. The token stream's read position and the message list
    /// are shared by all calls that receive the same instance.
    /// </summary>
    public class ParserArgs : IParserArgs
    {
        IList<IMsg> m_msgs;
        ITokenStream m_tokens;
        CreateSourcePos m_createSourcePos;

        public ParserArgs(ITokenStream tokens, CreateSourcePos createSourcePos, IList<IMsg> msgs)
        {
            m_msgs = msgs;
            m_tokens = tokens;
            m_createSourcePos = createSourcePos;
        }

        /// <summary>
        /// Without a list given, each instance gets its own new message list, read back through
        /// Messages.
        /// </summary>
        public ParserArgs(ITokenStream tokens, CreateSourcePos createSourcePos)
            : this(tokens, createSourcePos, new List<IMsg>())
        {
        }

        public IList<IMsg> Messages
        {
            get { return m_msgs; }
        }

        public ITokenStream Tokens
        {
            get { return m_tokens; }
        }

        public CreateSourcePos CreateSourcePos
        {
            get { return m_createSourcePos; }
        }
    }


    /// <summary>
    /// The debugger view reads PositionId and Offset from the stored source position.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("[{Severity}] {Message} at {m_pos.PositionId}:{m_pos.Offset}")]
    public class Msg : IMsg
    {
        ELogSeverity m_severity;
        string m_stMsg;
        ISourcePos m_pos;

        public Msg(ELogSeverity sev, string stMsg, ISourcePos pos)
        {
            m_severity = sev;
            m_stMsg = stMsg;
            m_pos = pos;
        }

        public ELogSeverity Severity
        {
            get { return m_severity; }
        }

        public string Message
        {
            get { return m_stMsg; }
        }

        public ISourcePos Position
        {
            get { return m_pos; }
        }

    }
}
