using System;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    internal static class ExtST
    {
        public static void WriteDiagMsg(StringBuilder sbDecl, IMsg msg)
        {
            // don't use 1234 but correct id, since long combination of declid.positionid looks ugly in diagnostic.
            sbDecl.AppendFormat("{{messageguid '{0}'}}\n",
                msg.Position.ObjectGuid);
            long lPos = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(
                msg.Position.PositionId, msg.Position.Offset);
            sbDecl.Append(CreateMsgPragma(lPos, msg.Severity, msg.Message));
        }

        public static string CreateMsgPragma(long lPos, ELogSeverity sev, string stMsg)
        {
            // Severities other than the three listed keep the default and are emitted as error.
            string eS = "error";
            switch (sev)
            {
                case ELogSeverity.Error: eS = "error"; break;
                case ELogSeverity.Warning: eS = "warning"; break;
                case ELogSeverity.Info: eS = "info"; break;
            }
            // Doubled braces produce literal braces; for example position 42, Warning and the
            // message it's give "{p 42 }\n{warning 'it$'s'}\n".
            return String.Format("{{p {0} }}\n{{{1} '{2}'}}\n",
                lPos, eS, Escape(stMsg, TypeClass.String));
        }

        // escape characters in strings and comments
        public static string Escape(string st, TypeClass tc)
        {
            // Control characters become $n, $r, $f or $t; '$' is always prefixed with '$'; a
            // single quote is escaped only for String and a double quote only for WString, so
            // "a$b'" with WString becomes "a$$b'". A null string throws at st.Length.
            StringBuilder sb = new StringBuilder(st.Length);
            foreach (char ch in st)
            {
                if (ch == '\n') sb.Append("$n");
                else if (ch == '\r') sb.Append("$r");
                else if (ch == '\u000c') sb.Append("$f");
                else if (ch == '\t') sb.Append("$t");
                else
                {
                    if (ch == '$' ||
                         (tc == TypeClass.String && ch == '\'') ||
                         (tc == TypeClass.WString && ch == '"'))
                    {
                        sb.Append("$");
                    }

                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        public static string GetArrayDecl(long lCount, string stType)
        {
            return GetArrayDecl(0, lCount, stType);
        }

        public static string GetArrayDecl(long lStartIndex, long lCount, string stType)
        {
            // The upper bound is start plus count minus one: start 1 with count 4 gives
            // "ARRAY[1..4] OF INT".
            return String.Format("ARRAY[{0}..{1}] OF {2}",
                lStartIndex, lStartIndex + (lCount - 1), stType);
        }

        public static string AttrLinkAlways()
        {
            return Attr(CompileAttributes.ATTRIBUTE_LINK_ALWAYS);
        }

        public static string AttrCallAfterGlobalInitSlot(
            int iSlot)
        {
            // Invariant formatting keeps the number free of culture-specific characters; slot 5
            // gives "{attribute 'call_after_global_init_slot' := '5'}".
            return Attr("call_after_global_init_slot", 
                iSlot.ToString(
                    System.Globalization.NumberFormatInfo.InvariantInfo));
        }

        public static string AttrCallAfterOnlineChangeSlot(
            int iSlot)
        {
            return Attr("call_after_online_change_slot",
                iSlot.ToString(
                    System.Globalization.NumberFormatInfo.InvariantInfo));
        }

        public static string AttrInitOnOnlChange()
        {
            return Attr(CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE);
        }

        public static string Attr(string stName)
        {
            return "{attribute '" + stName + "'}";
        }

        public static string Attr(string stName, string stValue)
        {
            // Name and value are inserted as given, without Escape.
            return "{attribute '" + stName + "' := '" + stValue + "'}";
        }
    }
}
