using PELTELOR.ElreVia.Utilities;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal static class Extensions
	{
		public static readonly string TICKET_MASK_STRING = "AAAAA-AAAAA-AAAAA-AAAAA-AAAAA";

		/// <summary>
		/// Converts a specified ArrayList to an IList of the specified type.
		/// </summary>
		/// <typeparam name="T">Type of the elements in the ArrayList</typeparam>
		/// <param name="arrayList">ArrayList which has to be converted.</param>
		/// <returns>The converted list.</returns>
		public static IList<T> ToList<T>(this ArrayList arrayList)
		{
			// Capacity is set up front to the source count. A cast failure on an element throws
			// InvalidCastException partway through the copy.
			LList<T> list = new LList<T>(arrayList.Count);

			foreach (T element in arrayList)
			{
				list.Add(element);
			}

			return list;
		}

		/// <summary>
		/// Copies input into each 'A' slot and puts literal mask characters between them, reusing
		/// an input character that already equals the literal. Input longer than the mask is cut
		/// off; when input runs out, only literals are added, e.g. "AB" with "AA-AA" gives "AB-".
		/// </summary>
		public static string FormatWithMask(this string input, string mask)
		{
			// Null or empty input is returned unchanged instead of as the bare mask.
			if (string.IsNullOrEmpty(input))
				return input;

			string result = string.Empty;
			int counter = 0;
			foreach (char maskSymbol in mask)
			{
				if (maskSymbol == 'A')
				{
					if (counter < input.Length)
					{
						result += input[counter].ToString();
						counter++;
					}
				}
				else if (counter < input.Length && maskSymbol == input[counter])
				{
					result += maskSymbol.ToString();
					counter++;
				}
				else
				{
					result += maskSymbol.ToString();
				}
			}

			return result;
		}

		/// <summary>
		/// Returns bits 16 to 31, e.g. 0x12345678 gives 0x1234; GetLowWord gives 0x5678.
		/// </summary>
		public static ushort GetHighWord(this uint uintValue)
		{
			return (ushort)(uintValue >> 16);
		}

		public static ushort GetLowWord(this uint uintValue)
		{
			return (ushort)(uintValue & 0xffff);
		}
	}
}
