using System;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Helpers of the SFC code: the identifiers of elements and the pragmas of the generated code.
	/// </summary>
	internal static class Common
	{
		/// <summary>The SFC action control library is reached without its namespace.</summary>
		internal static bool UseSimpleLibraryHandling
		{
			get { return false; }
		}

		/// <summary>The identifier that an attribute's text names (its text without surrounding blanks).</summary>
		internal static string GetIdentifier(ISFCAttribute attribute)
		{
			if (attribute == null || attribute.Value == null || attribute.Value.Value == null)
				return null;
			return attribute.Value.Value.Trim();
		}

		/// <summary>The pragma that makes the compiler report the following code at the item's position.</summary>
		internal static string GetPositionPragma(long lId)
		{
			return string.Format("{{p {0} }}", lId);
		}

		/// <summary>Quotes of a text inside an IEC string doubled as '$'.</summary>
		internal static string BuildIECString(string st)
		{
			return (st ?? string.Empty).Replace("$", "$$").Replace("'", "$'");
		}
	}
}
