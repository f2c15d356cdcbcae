/*
 * Base token for the module lexer, pairing a token type with its source position and giving a
 * textual form for printing. Subclasses for identifiers, operators, literals, comments and errors
 * add the text or value they carry and override ToString.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    public class MToken : IMToken
    {
        private EMTokenType m_type;
        private ITokPos m_pos;

        public MToken(EMTokenType t, ITokPos pos)
        {
            m_type = t;
            m_pos = pos;
        }

        public EMTokenType TokenType
        {
            get { return m_type; }
        }

        public ITokPos Pos
        {
            get { return m_pos; }
        }

        /// <summary>
        /// Types with fixed text map to a constant string or an angle-bracketed type name. ID, OP,
        /// LIT and ERROR yield an empty string here because their subclasses supply their own text,
        /// and any unlisted type also yields an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (m_type)
            {
                case EMTokenType.COLON:
                    return ";";
                case EMTokenType.EnumId:
                case EMTokenType.EnumLit:
                case EMTokenType.COMMENT:
                    return String.Format("<{0}>", m_type);
                case EMTokenType.EOI:
                    return "<EOI>";
                case EMTokenType.EOL:
                    return "<EOL>";
                case EMTokenType.END_SEC:
                    return "END_SEC";
                case EMTokenType.IMPLEMENTED_BY:
                    return "IMPLEMENTED_BY";
                case EMTokenType.IMPORTS:
                    return "IMPORTS";
                case EMTokenType.MODULE:
                    return "MODULE";
                case EMTokenType.SEC:
                    return "SEC";
                case EMTokenType.ID:
                case EMTokenType.OP:
                case EMTokenType.LIT:
                case EMTokenType.ERROR:
                    return "";
                default:
                    return "";
            }
        }
    }
}
