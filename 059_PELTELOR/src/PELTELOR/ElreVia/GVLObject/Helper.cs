using System;
using System.Globalization;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Conversions of the offsets and sizes of the persistent variables configuration, which are
	/// written as decimal numbers or as IEC hex literals (16#...).
	/// </summary>
	internal static class Helper
	{
		private const string HEX_PREFIX = "16#";

		/// <summary>
		/// Reads a decimal number or a hex literal ("16#1F", "16#1F_00"); -1 and false for anything
		/// else.
		/// </summary>
		internal static bool ConvertToInt(string stValue, int nPointerSize, out int nResult)
		{
			nResult = -1;
			if (string.IsNullOrEmpty(stValue))
				return false;
			string st = stValue.Trim().Replace("_", string.Empty);
			long lValue;
			bool bOk;
			if (st.StartsWith(HEX_PREFIX, StringComparison.Ordinal))
				bOk = long.TryParse(st.Substring(HEX_PREFIX.Length), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out lValue);
			else
				bOk = long.TryParse(st, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lValue);
			if (!bOk || lValue < int.MinValue || lValue > int.MaxValue)
				return false;
			nResult = (int)lValue;
			return true;
		}

		/// <summary>True when the value is a multiple of the pointer size.</summary>
		internal static bool Aligned(int nValue, int nPointerSize)
		{
			return nPointerSize <= 0 || nValue % nPointerSize == 0;
		}

		/// <summary>The value as a hex literal with two digits for each byte of a pointer, e.g. 16#0010.</summary>
		internal static string GetHexString(int nValue, int nPointerSize)
		{
			return HEX_PREFIX + nValue.ToString("X" + Math.Max(1, 2 * nPointerSize), CultureInfo.InvariantCulture);
		}
	}
}
