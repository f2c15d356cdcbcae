using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>Shared helpers of the symbol configuration editor.</summary>
	static class Common
	{
		internal static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		internal static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

		/// <summary>IEC names (signatures, libraries) compare without case.</summary>
		internal static readonly StringComparer CommonStringComparer = StringComparer.OrdinalIgnoreCase;

		internal static Image Checkbox_Checked
		{
			get { return Strings.Checkbox_Checked; }
		}

		/// <summary>The check box picture of a state; a wildcard row shows its check as mixed.</summary>
		internal static Image ImageForCheckState(CheckState state, bool bEnabled, bool bWildCard)
		{
			if (state == CheckState.Indeterminate || (bWildCard && state == CheckState.Checked))
				return Strings.Checkbox_Indeterminate;
			return state == CheckState.Checked ? Strings.Checkbox_Checked : Strings.Checkbox_Unchecked;
		}

		/// <summary>A comment in one line: line breaks and tabs become blanks, runs of blanks one.</summary>
		internal static string FilterComments(string stComment)
		{
			var sb = new StringBuilder(stComment.Length);
			bool bBlank = false;
			foreach (char c in stComment.Trim())
			{
				if (char.IsWhiteSpace(c))
				{
					if (!bBlank)
						sb.Append(' ');
					bBlank = true;
				}
				else
				{
					sb.Append(c);
					bBlank = false;
				}
			}
			return sb.ToString();
		}

		/// <summary>Has the language model load the pre-compile contexts of the libraries.</summary>
		internal static void EnsurePreCompileContextsArePresent()
		{
			APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true);
		}
	}
}
