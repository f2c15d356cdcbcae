/*
 * Parses a textual list of integers into a fixed-size byte array, first as dot-separated parts and
 * then as a bracketed comma list, with each part parsed by the language model's IEC converter.
 */
#region Using

using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.ProfinetIO
{
	public abstract class ConverterHelper
	{
		// Converts "a.b.c.d" or "[a,b,c,d]" into a byte array with iNumber elements
		public static byte[] ConvertStringToArray(string stValue, int iNumber) {
			byte[] result = null;
			IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
			if (stValue == null)
				return null;

			string[] parts = stValue.Split('.');
			TypeClass typeClass = default(TypeClass);
			object value = null;

			if (parts.Length == iNumber) {
				result = new byte[iNumber];
				int index = 0;
				try {
					foreach (string part in parts) {
						converter.GetInteger(part, out value, out typeClass);
						result[index++] = Convert.ToByte(value);
					}
				} catch { }
				return result;
			}

			// Reached only when the dot split did not give exactly iNumber parts. If the comma
			// split also mismatches, for example "[1,2,3]" for 4, an empty array is returned
			// rather than null.
			stValue = stValue.Replace("[", "").Replace("]", "");
			parts = stValue.Split(',');
			if (parts.Length == iNumber) {
				result = new byte[iNumber];
				int index = 0;
				try {
					foreach (string part in parts) {
						converter.GetInteger(part, out value, out typeClass);
						result[index++] = Convert.ToByte(value);
					}
				} catch { }
			}

			return result ?? new byte[0];
		}
	}
}
