using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Generates IEC-Declaration code (Structured Text) for out-going linkage, which is created by compiler
	/// </summary>
	internal static class ExtST
	{

		public static void WriteDiagMsg (StringBuilder sbDecl, IMsg msg) {

			// Doubled braces in the format string are literal braces, so this writes {messageguid
			// '<guid>'} followed by a newline.
			sbDecl.AppendFormat ("{{messageguid '{0}'}}\n", msg.Position.ObjectGuid);
			long lPos = Utilities.PositionHelper.CombinePosition (msg.Position.PositionId, msg.Position.Offset);
			sbDecl.Append (CreateMsgPragma (lPos, msg.Severity, msg.Message));

		}

		public static string CreateMsgPragma (long lPos, ELogSeverity sev, string stMsg) {
			// Any severity not handled by the switch keeps the default "error".
			string stSev = "error";
			switch (sev) {
			case ELogSeverity.Error: stSev = "error"; break;
			case ELogSeverity.Warning: stSev = "warning"; break;
			case ELogSeverity.Info: stSev = "info"; break;
			}
			// Example: lPos 5, Warning and the text it's give "{p 5 }\n{warning 'it$'s'}\n".
			return string.Format ("{{p {0} }}\n{{{1} '{2}'}}\n", lPos, stSev, Escape(stMsg, TypeClass.String));
		}

		public static string Escape (string st, TypeClass tc) {
			// st must not be null, because st.Length is read before the loop.
			StringBuilder sb = new StringBuilder(st.Length);
			foreach (char c in st) {
				switch (c) {
				case '\n':
					sb.Append("$n");
					break;
				case '\r':
					sb.Append("$r");
					break;
				case '\f':
					sb.Append("$f");
					break;
				case '\t':
					sb.Append("$t");
					break;
				default:
					// && binds tighter than ||, so '$' is always doubled, a single quote is
					// escaped only for String and a double quote only for WString; for example,
					// a$'b as String becomes a$$$'b.
					if ((c == '$') || (tc == TypeClass.String) && (c == '\'') || (tc == TypeClass.WString) && (c == '\"'))
						sb.Append("$");
					sb.Append(c);
					break;
				}
			}
			return sb.ToString();
		}

		public static string GetArrayDecl (long lCount, string stType) {
			return GetArrayDecl(0, lCount, stType);
		}

		public static string GetArrayDecl (long lStartIndex, long lCount, string stType) {
			// The upper bound is start + count - 1: start 1 and count 3 give ARRAY[1..3] OF T, and
			// count 0 with start 0 gives ARRAY[0..-1] OF T.
			return string.Format ("ARRAY[{0}..{1}] OF {2}", lStartIndex, lStartIndex + (lCount - 1), stType);
		}

		public static string AttrLinkAlways () {
			return Attr(CompileAttributes.ATTRIBUTE_LINK_ALWAYS);
		}

		public static string AttrCallAfterGlobalInitSlot (int iSlot) {
			// The invariant culture keeps the digits unlocalized; slot 1234 gives {attribute
			// 'call_after_global_init_slot' := '1234'}.
			return Attr ("call_after_global_init_slot", iSlot.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
		}

		public static string AttrCallAfterOnlineChangeSlot (int iSlot) {
			return Attr ("call_after_online_change_slot", iSlot.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
		}

		public static string AttrInitOnOnlChange () {
			return Attr (CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE);
		}

		public static string Attr (string stName) {
			// The name is inserted as given, without escaping.
			return "{attribute '" + stName + "'}";
		}

		public static string Attr (string stName, string stValue) {
			return "{attribute '" + stName + "' := '" + stValue + "'}";
		}

	}

}
