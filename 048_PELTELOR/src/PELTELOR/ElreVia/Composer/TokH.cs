/*
 * Turns scanner tokens of literal kinds into the module-declaration token model. An overflowing
 * value or an invalid token gives an error token instead of a literal. ConvertToken dispatches on
 * token type, reads the value through the matching scanner getter and wraps it with its type class
 * and source text. Integer and real literals get their type class from sign, radix and exponent.
 * Each token's position comes from a PosCnv built from the caller's start index, line and column,
 * and non-literal token types throw.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Composer
{
    internal static class TokH
    {
        /// <summary>
        /// Packs the four position values into a TokPos and delegates to the overload below.
        /// </summary>
        public static IMToken Error(string stMsg, int idxStart, int iLine, int iCol, int iLen) {
            return Error(stMsg, new TokPos(idxStart, iLine, iCol, iLen));
        }
        public static IMToken Error(string stMsg, ITokPos pos) {
            return new MTokenError(stMsg, pos);
        }
        public static IMToken ConvertToken(IScanner scanner, int idxStart, int iLineStart, int iColStart, IToken t)
        {
            PosCnv pc = new PosCnv(idxStart, iLineStart, iColStart);
            switch(t.Type) {
            case TokenType.Boolean:
                return new MTokenLit(pc.Cnv(t), TypeClass.Bool, scanner.GetTokenText(t), scanner.GetBoolean(t));
            case TokenType.Date:
            {
                DateTime val;
                bool ovr;
                // Date, date-and-time and time-of-day values come back as a DateTime plus an
                // overflow flag, which LitToken turns into an error token.
                scanner.GetDate(t, out val, out ovr);
                return LitToken(pc.Cnv(t), TypeClass.Date, scanner.GetTokenText(t), val, ovr);
            }
            case TokenType.DateAndTime:
            {
                DateTime val;
                bool ovr;
                scanner.GetDateAndTime(t, out val, out ovr);
                return LitToken(pc.Cnv(t), TypeClass.DateAndTime, scanner.GetTokenText(t), val, ovr);
            }
            case TokenType.Duration:
            {
                // Duration getters take ref parameters, so the value and flag are set to 0 and
                // false first; LDuration does the same with a 64-bit value.
                uint val = 0;
                bool ovr = false;
                scanner.GetDuration(t, ref val, ref ovr);
                return LitToken(pc.Cnv(t), TypeClass.Duration, scanner.GetTokenText(t), val, ovr);
            }
            case TokenType.LDuration:
            {
                ulong val = 0;
                bool ovr = false;
                scanner.GetLDuration(t, ref val, ref ovr);
                return LitToken(pc.Cnv(t), TypeClass.LDuration, scanner.GetTokenText(t), val, ovr);
            }
            case TokenType.Integer:
                return ConvertIntegerLit(scanner, pc, t);
            case TokenType.Real:
                return ConvertRealLit(scanner, pc, t);
            case TokenType.TimeOfDay:
            {
                DateTime val;
                bool ovr;
                scanner.GetTimeOfDay(t, out val, out ovr);
                return LitToken(pc.Cnv(t), TypeClass.TimeOfDay, scanner.GetTokenText(t), val, ovr);
            }
            case TokenType.Invalid:
                // An invalid token becomes an error token at its position rather than throwing.
                return Error("Invalid token", pc.Cnv(t));
            case TokenType.EOF:
            case TokenType.Identifier:
            case TokenType.Comment_End:
            case TokenType.Comment_Start:
            case TokenType.Comment_Oneliner:
            case TokenType.Pragma_Start:
            case TokenType.Pragma_End:
            case TokenType.String:
            case TokenType.WString:
            case TokenType.Operator:
            case TokenType.Whitespace:
            case TokenType.LostComment:
            case TokenType.StringValue:
                throw new Exception("Unexpected token");
            default:
                throw new Exception("Unknown token type");
            }
        }

        private static IMToken ConvertIntegerLit(IScanner scanner, PosCnv pc, IToken t)
        {
            ulong val = 0;
            bool isNeg = false;
            Operator radOpr = Operator.None;
            bool ovr = false;
            // The value arrives as a magnitude plus sign flag and radix operator; the type class
            // is chosen from these, and the value is then converted to that type's integral
            // representation.
            scanner.GetInteger(t, out val, out isNeg, out radOpr, out ovr);
            // Overflow is checked here because this path builds an MTokenIntLit directly and does
            // not pass through LitToken.
            if(ovr) {
                return Error(Strings.Err_Prs_LiteralOverflow, pc.Cnv(t));
            }
            TypeClass tc = TypeH.DetermineTypeClass(isNeg, val, radOpr);
            object computed_value = TypeH.GetIntegralVal(isNeg, val, tc);

            return new MTokenIntLit(pc.Cnv(t), tc, scanner.GetTokenText(t), computed_value);
        }

        private static IMToken ConvertRealLit(IScanner scanner, PosCnv pc, IToken t)
        {
            double val = 0.0;
            Operator exp = Operator.None;
            bool ovr = false;
            scanner.GetReal(t, ref val, ref exp, ref ovr);
            TypeClass tc;
            // The exponent sign picks the type class: no exponent gives AnyReal, minus gives LReal
            // and plus gives Real; any other operator throws.
            switch(exp) {
            case Operator.None/*no exponent specified*/:
                tc = TypeClass.AnyReal;
                break;
            case Operator.Minus:
                tc = TypeClass.LReal;
                break;
            case Operator.Plus:
                tc = TypeClass.Real/*LREAL is not supported*/;
                break;
            default:
                throw new Exception("Invalid operator");
            }
            return LitToken(pc.Cnv(t), tc, scanner.GetTokenText(t), val, ovr);
        }

        private static IMToken LitToken(ITokPos pos, TypeClass tc, string stTokenText, object val, bool bOverflow)
        {
            // On overflow, an error token with the literal-overflow message replaces the literal
            // at the same position.
            if(bOverflow) {
                return Error(Strings.Err_Prs_LiteralOverflow, pos);
            }
            return new MTokenLit(pos, tc, stTokenText, val);
        }

        #region class PosCnv

        /// <summary>Convert the position of a token to absolute position in whole doc. 
        /// Member variables are offsets.</summary>        
        private class PosCnv
        {
            #region members, ctor

            /// <summary>
            /// Start index, line and column shared by every token converted through this instance,
            /// fixed at construction.
            /// </summary>
            int m_idxStart, m_iLineStart, m_iColStart;

            public PosCnv(int idxStart, int iLineStart, int iColStart)
            {
                m_idxStart = idxStart;
                m_iLineStart = iLineStart;
                m_iColStart = iColStart;
            }

            #endregion

            /// <summary>
            /// Only the length comes from the token itself, so PosCnv(120, 4, 7) with a 5-character
            /// token gives TokPos(120, 4, 7, 5).
            /// </summary>
            public ITokPos Cnv(IToken t)
            {
                return new TokPos(m_idxStart, m_iLineStart, m_iColStart, t.Length);
            }
        }

        #endregion

    }
}
