/*
 * Turns parameter text into numbers and numbers back into the text that parameters store, for the
 * export code. The integer methods share ConvertInteger, which passes the trimmed text to the
 * environment's IEC converter and then narrows the boxed result with Convert. A parse failure and
 * an out-of-range value both end as false with the out value left at 0. ConvertStringArray and
 * ConvertArrayToString are the two directions of the bracketed list form, and the byte helpers
 * decode hex text and pack bytes into a long.
 */
using System;
using System.Globalization;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Converts the IEC literals of parameter values (16#.., 2#.., decimal) into numbers and
	/// number arrays into the bracketed form that parameters store ("[1,2,3]").
	/// </summary>
	internal static class ConvertHelper
	{
		/// <summary>
		/// Every failure returns false, including an exception thrown by the converter. Callers
		/// narrow the value only after true.
		/// </summary>
		static bool ConvertInteger(IConverterFromIEC converter, string stValue, out object value)
		{
			value = null;
			if (converter == null || string.IsNullOrEmpty(stValue))
				return false;
			try
			{
				TypeClass typeClass;
				converter.GetInteger(stValue.Trim(), out value, out typeClass);
				// A converter call that completes but yields no value also counts as a failure.
				return value != null;
			}
			catch
			{
				return false;
			}
		}

		internal static bool ConvertToByte(IConverterFromIEC converter, string stValue, out byte result)
		{
			result = 0;
			object value;
			if (!ConvertInteger(converter, stValue, out value))
				return false;
			try { result = Convert.ToByte(value); return true; }
			catch (OverflowException) { return false; }
		}

		internal static bool ConvertToUInt16(IConverterFromIEC converter, string stValue, out ushort result)
		{
			result = 0;
			object value;
			if (!ConvertInteger(converter, stValue, out value))
				return false;
			try { result = Convert.ToUInt16(value); return true; }
			catch (OverflowException) { return false; }
		}

		internal static bool ConvertToUInt32(IConverterFromIEC converter, string stValue, out uint result)
		{
			result = 0;
			object value;
			if (!ConvertInteger(converter, stValue, out value))
				return false;
			try { result = Convert.ToUInt32(value); return true; }
			catch (OverflowException) { return false; }
		}

		internal static bool ConvertToInt32(IConverterFromIEC converter, string stValue, out int result)
		{
			result = 0;
			object value;
			if (!ConvertInteger(converter, stValue, out value))
				return false;
			try { result = Convert.ToInt32(value); return true; }
			catch (OverflowException) { return false; }
		}

		internal static bool ConvertToDouble(IConverterFromIEC converter, string stValue, out double result)
		{
			result = 0;
			if (converter == null || string.IsNullOrEmpty(stValue))
				return false;
			try
			{
				object value;
				TypeClass typeClass;
				// Uses GetReal rather than GetInteger and does not go through ConvertInteger, but
				// follows the same rules: null converter, empty text, null value or any exception
				// gives false with result 0.
				converter.GetReal(stValue.Trim(), out value, out typeClass);
				if (value == null)
					return false;
				result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>Reads "[1,2,3]" (decimal or IEC literals) as a list of numbers.</summary>
		internal static LList<uint> ConvertStringArray(string stValue)
		{
			LList<uint> list = new LList<uint>();
			if (string.IsNullOrEmpty(stValue))
				return list;
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			// Brackets are removed wherever they occur, not only at the ends, and each
			// comma-separated piece is parsed on its own. Pieces that fail are dropped without a
			// placeholder: "[1,,3]" gives 1 and 3, so later items move to lower positions.
			foreach (string st in stValue.Replace("[", string.Empty).Replace("]", string.Empty).Split(','))
			{
				uint ui;
				if (ConvertToUInt32(converter, st, out ui))
					list.Add(ui);
			}
			return list;
		}

		/// <summary>Writes the numbers as "[1,2,3]" in the IEC notation of the display mode.</summary>
		internal static string ConvertArrayToString(uint[] values, DisplayMode displayMode)
		{
			if (values == null)
				return string.Empty;
			// The display mode picks the notation, and every element is formatted as UDInt, so the
			// result can be read back by ConvertStringArray.
			IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, displayMode);
			string[] items = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				items[i] = converter.GetInteger(values[i], TypeClass.UDInt);
			return "[" + string.Join(",", items) + "]";
		}

		internal static string ConvertArrayToString(byte[] data)
		{
			return PrmDataUtil.ConvertArrayToString(data);
		}

		/// <summary>Reads a string of hex digit pairs ("0A1BFF") as bytes.</summary>
		internal static byte[] HexStringToBytes(string stHex)
		{
			stHex = (stHex ?? string.Empty).Trim();
			// An odd number of characters drops the last one: "0A1" gives the single byte 0x0A. A
			// pair that is not hex makes byte.Parse throw, and null gives an empty array.
			byte[] data = new byte[stHex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = byte.Parse(stHex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return data;
		}

		/// <summary>The first iSize bits of data as a number, in the given byte order.</summary>
		internal static long ConvertArrayToLong(byte[] data, bool bigEndian, int iSize)
		{
			// The byte count is the bit count rounded up, capped at 8 and at the array length, and
			// no bit mask is applied, so iSize 12 reads two full bytes. Example: data 12 34 with
			// iSize 16 gives 0x1234 big-endian and 0x3412 otherwise.
			int iBytes = Math.Min(data.Length, Math.Min(8, (iSize + 7) / 8));
			long value = 0;
			for (int i = 0; i < iBytes; i++)
			{
				byte b = bigEndian ? data[i] : data[iBytes - 1 - i];
				value = (value << 8) | b;
			}
			return value;
		}
	}
}
