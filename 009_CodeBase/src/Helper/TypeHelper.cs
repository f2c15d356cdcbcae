using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using PELTELOR.ElreVia.Core.LanguageModel;
using CodeBase.DeviceBinding;
using CodeBase.Extensions;

namespace CodeBase.Helper
{
	/// <summary>
	/// Static helpers for all types
	/// </summary>
	// ReSharper disable once InconsistentNaming
	public static class TypeHelper
    {
        /// <summary>Convert the value to decimal given a type/baseType</summary>
        /// <param name="type">baseType (could be INT,DINT,SINT,etc)</param>
        /// <param name="value">The value that needs to be converted/parsed</param>
        /// <param name="result">The converted value</param>
        /// <returns>True if converted else false</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
		public static bool ConvertStringToDecimal(string type, string value, out decimal result)
		{
			// The type name only picks the number style: names containing "REAL" parse as float
			// (decimal point, exponent), all others as plain integers.
			return ConvertStringToDecimal(VerifyNumberStyle(type), value, out result);
		}

		/// <summary>
		/// Get the min and max values of integer types
		/// </summary>
		/// <param name="type">The integer type</param>
		/// <param name="minValue">The min value</param>
		/// <param name="maxValue">The max value</param>
		/// <returns>True if finded min/max value else false</returns>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
		public static bool GetLimitsOfNumberByType(string type, out string minValue, out string maxValue)
		{
			// Both limits start as "0" so callers get a defined string even when the type is
			// unknown and false is returned.
			minValue = decimal.Zero.ToString(CultureInfo.InvariantCulture);
			maxValue = decimal.Zero.ToString(CultureInfo.InvariantCulture);

			// Matching is case-insensitive; a type with a length or array suffix, such as
			// "STRING(80)", falls to the default and returns false.
			switch (type.ToUpperInvariant())
			{
				case "SINT":
					minValue = sbyte.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = sbyte.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "INT":
					minValue = short.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = short.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "DINT":
					minValue = int.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = int.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "LINT":
					minValue = long.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = long.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "USINT":
					minValue = byte.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = byte.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "UINT":
					minValue = ushort.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = ushort.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "UDINT":
					minValue = uint.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = uint.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "ULINT":
					minValue = ulong.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = ulong.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				// Float limits need Float style to parse back, e.g. float.MaxValue gives
				// "3.402823E+38". LREAL limits use the round-trip format: the default one gives
				// "1.79769313486232E+308", which is beyond the double range and does not parse.
				case "REAL":
					minValue = float.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = float.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "LREAL":
					minValue = double.MinValue.ToString("R", CultureInfo.InvariantCulture);
					maxValue = double.MaxValue.ToString("R", CultureInfo.InvariantCulture);
					break;
				case "BYTE":
					minValue = byte.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = byte.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "WORD":
					minValue = ushort.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = ushort.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "DWORD":
					minValue = uint.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = uint.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				case "LWORD":
					minValue = ulong.MinValue.ToString(CultureInfo.InvariantCulture);
					maxValue = ulong.MaxValue.ToString(CultureInfo.InvariantCulture);
					break;
				default:
					return false;
			}

			return true;
		}

		/// <summary>Get the size of this <paramref name="type"/></summary>
		/// <param name="type"> Type name from <see cref="TypeClass"/> </param>
		/// <returns>The size of type, -1 if unknown</returns>
		public static int GetSize(TypeClass type)
		{
			// The sizes are in bytes; any TypeClass not listed, such as strings, structures or
			// time types, falls through to -1.
			switch (type)
			{
				case TypeClass.SInt:
				case TypeClass.USInt:
				case TypeClass.Byte:
					return 1;
				case TypeClass.Int:
				case TypeClass.UInt:
				case TypeClass.Word:
					return 2;
				case TypeClass.DInt:
				case TypeClass.UDInt:
				case TypeClass.Real:
				case TypeClass.DWord:
					return 4;
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.LReal:
				case TypeClass.LWord:
					return 8;
			}

			return -1;
		}

		/// <summary>
		/// <para>Verify if is a valid char to be written.</para>
		/// <para>If the type is DATE,TOD,TIME,DT the time editor handle this behavior</para>
		/// </summary>
		/// <param name="propertyDescription">The property description</param>
		/// <param name="character">The char that will be evaluated</param>
		/// <returns>True if is a valid char else false</returns>
		[SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		public static bool VerifyIsValidChar(PropertyDescription propertyDescription, char character)
        {
            // Only range types are filtered; every other type accepts any character here and is
            // checked later as a whole value.
            if (propertyDescription.IsRangeType)
            {
	            // Back key
	            if (character.Equals('\b') || character.Equals('-'))
	            {
		            return true;
	            }

	            // Exponent and decimal characters are only accepted for REAL and LREAL, so integer
	            // types reject "1.5" and "1E3" keystroke by keystroke.
	            if (VerifyNumberStyle(propertyDescription.BaseType) == NumberStyles.Float)
	            {
		            // Both 'e' and 'E' are accepted by upper-casing the single character before
		            // comparing.
		            if (character.Equals('+') || character.Equals('.') || character.ToString(CultureInfo.InvariantCulture).ToUpperInvariant().Equals("E"))
		            {
			            return true;
		            }
	            }

	            return char.IsDigit(character);
            }

            return true;
        }

        /// <summary>
        /// Verify if is a valid value (with limits)
        /// </summary>
        /// <param name="propertyDescription">The property description</param>
        /// <param name="value">The value that will be evaluated</param>
        /// <returns>The validation result of this <paramref name="value"/></returns>
        public static VerificationsResult VerifyIsValidValue(PropertyDescription propertyDescription, string value)
        {
            if (propertyDescription.IsRangeType)
            {
                if (VerifyNumberStyle(propertyDescription.BaseType) == NumberStyles.Integer)
                {
	                string valueToCast = value;
	                // For enum-bound properties the value arrives as a member name; it is turned
	                // into its numeric value so it can be range-checked like an integer.
	                if (propertyDescription.PropertyBinding != null && propertyDescription.PropertyBinding.PropertyInfo != null && propertyDescription.PropertyBinding.PropertyInfo.PropertyType != null && propertyDescription.PropertyBinding.PropertyInfo.PropertyType.IsEnum)
	                {
		                // Enum.Parse throws on a name that is not a member of the enum, so an
		                // unknown name surfaces as an exception instead of InvalidValue.
		                valueToCast = Enum.Parse(propertyDescription.PropertyBinding.PropertyInfo.PropertyType, value).GetHashCode().ToString(CultureInfo.InvariantCulture);
	                }

	                return VerifyIsDecimalAndBetweenRange(propertyDescription, valueToCast);
                }

	            return VerifyIsFloatAndBetweenRange(propertyDescription, value);
            }

            // String length is only checked when the base type names a length, e.g. "STRING(80)";
            // the limit is read from between the parentheses.
            if (propertyDescription.BaseType.ToUpperInvariant().Contains("STRING") &&
                VerifyLengthOfStringExceededLimit(propertyDescription.BaseType, value))
            {
                return VerificationsResult.LengthExceeded;
            }

            return VerificationsResult.NoError;
        }

        /// <summary>Verify the number style given a type/baseType</summary>
        /// <param name="type">baseType (could be INT,DINT,SINT,etc)</param>
        /// <returns><see cref="NumberStyles.Integer"/> if is a type different then REAL else <see cref="NumberStyles.Float"/></returns>
        public static NumberStyles VerifyNumberStyle(string type)
        {
            // Both REAL and LREAL contain "REAL", so both map to Float; everything else, including
            // non-numeric names, maps to Integer.
            return type.ToUpperInvariant().Contains("REAL") ? NumberStyles.Float : NumberStyles.Integer;
        }

		/// <summary>Convert the device description value/type to a valid IP V4 Address string</summary>
		/// <param name="devDescAddress">value/type as [X, X, X, X]</param>
		/// <returns>IP Address as X.X.X.X</returns>
		public static string ToIPAddress(string devDescAddress)
		{
			return devDescAddress.Trim(new[] { '[', ']' }).Replace(", ", ".").Replace(",", ".");
		}

		/// <summary>Convert the IP Address to valid Device value/type string</summary>
		/// <param name="address">IP Address as X.X.X.X</param>
		/// <returns>Device value/type as [X, X, X, X]</returns>
		public static string FromIPAddress(string address)
		{
			return string.Format(CultureInfo.InvariantCulture, "[{0}]", address.Replace(".", ", "));
		}

		/// <summary>Convert from device description value to TimeSpan, removing the sign information and return as TimeSpan as string</summary>
		/// <param name="devDescTimeZone">Time Zone as X.XX</param>
		/// <returns>TimeZone as XX:XX:XX</returns>
		public static string ToTimeZone(string devDescTimeZone)
		{
			string timeZone = null;
			// The hour part and the minutes part are separated by a dot; more than one dot gives
			// null.
			string[] value = devDescTimeZone.Split('.');

			if (value.Length >= 1 && value.Length <= 2)
			{
				string hour = value[0];
				string min = value.Length > 1 ? value[1] : "0";

				// A leading minus keeps its place and a zero goes after it: "-3" becomes "-03",
				// "3" becomes "03". A two-digit negative hour such as "-10" becomes "-010".
				hour = hour.StartsWith("-", System.StringComparison.Ordinal) ? hour.Insert(1, "0") : hour.PadLeft(2, '0');
				// Minutes are padded on the right because they are a decimal fraction text: "5"
				// becomes "50", and a missing part becomes "00". Example: "-3.5" gives "-03:50".
				min = min.PadRight(2, '0');

				timeZone = hour + ":" + min;
			}

			return timeZone;
		}

		/// <summary>Convert the TimeSpan as string to device description time zone value</summary>
		/// <param name="timeZone">TimeZone as XX:XX:XX</param>
		/// <returns>Time Zone as X.XX</returns>
		public static string FromTimeZone(string timeZone)
		{
			return timeZone.Replace(':', '.');
		}

		/// <summary>Verify if given the string is a valid IP Address</summary>
		/// <param name="ipAddressValue">IP Address with format as [X, X, X, X]</param>
		/// <returns>True if is a valid IP Address else false</returns>
		public static bool IsIPAddress(string ipAddressValue)
		{
			// The address is normalised to four plain numbers first, so strings with fewer than
			// four parts are rejected rather than accepted in short form.
			return IPAddress.TryParse(FixDotNetBug(ToIPAddress(ipAddressValue)), out _);
		}

		/// <summary>Convert the <see cref="string"/>[] to <see cref="int"/>[] skipping incorrect values</summary>
		/// <param name="array">String array with values</param>
		/// <returns>A new int array with valid values</returns>
		public static int[] ConvertStringArrayToIntArray(string[] array)
		{
			// Entries that fail to parse are left as 0 rather than removed, so the result always
			// has the same length and positions as the input.
			int[] newArray = new int[array.Length];

			for (int i = 0; i < array.Length; i++)
			{
				if (int.TryParse(array[i], out var value))
				{
					newArray[i] = value;
				}
			}

			return newArray;
		}

		/// <summary>Verify if given array dimension collections are equals</summary>
		/// <param name="objA">A read only array dimension</param>
		/// <param name="objB">Another read only array dimension</param>
		/// <returns>True if the upper and lower are equals else false</returns>
		public static bool ArrayDimensionCollectionEquals(ReadOnlyCollection<IArrayDimension> objA, ReadOnlyCollection<IArrayDimension> objB)
		{
			bool isNotEqual = false;

			// Arrays with a different number of dimensions are never equal; two empty collections
			// are equal.
			if (objA.Count != objB.Count)
			{
				isNotEqual = true;
			}
			else if (objA.Count != 0 && objB.Count != 0)
			{
				for (int i = 0; i < objA.Count; i++)
				{
					// Borders are compared by their text, so bounds written differently for the
					// same value count as different.
					if (objA[i].LowerBorder.ToString() != objB[i].LowerBorder.ToString() ||
						objA[i].UpperBorder.ToString() != objB[i].UpperBorder.ToString())
					{
						isNotEqual = true;
					}
				}
			}

			return !isNotEqual;
		}

		private static string FixDotNetBug(string ipAddress)
		{
			string[] s = ipAddress.Split('.');

			// Returning an empty string makes IPAddress.TryParse fail, so fewer than four parts is
			// reported as invalid.
			if (s.Length < 4)
			{
				return string.Empty;
			}

			// Each part is parsed to an int and written back, dropping leading zeros such as "010"
			// to "10"; a non-numeric or empty part gives an empty string, reported as invalid.
			if (!int.TryParse(s[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n1) ||
				!int.TryParse(s[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n2) ||
				!int.TryParse(s[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n3) ||
				!int.TryParse(s[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n4))
			{
				return string.Empty;
			}

			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", n1, n2, n3, n4);
		}


		private static bool VerifyLengthOfStringExceededLimit(string type, string value)
		{
			// A null or empty value, or a type without a length in parentheses, never exceeds the limit.
			if (!string.IsNullOrEmpty(value) && type.IndexOf('(') >= 0 && type.IndexOf(')') > type.IndexOf('('))
			{
				// Takes the text between the first '(' and the next ')'; a non-numeric length
				// throws here.
				string length = type.Substring(type.IndexOf('(') + 1);
				length = length.Substring(0, length.IndexOf(')'));

				if (value.Length > int.Parse(length, CultureInfo.InvariantCulture))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>Convert the value to decimal given a <see cref="NumberStyles"/></summary>
		/// <param name="numberStyle">The number style</param>
		/// <param name="value">The value that needs to be converted/parsed</param>
		/// <param name="result">The converted value</param>
		/// <returns>True ir converted else false</returns>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
		private static bool ConvertStringToDecimal(NumberStyles numberStyle, string value, out decimal result)
		{
			if (decimal.TryParse(value, numberStyle, CultureInfo.InvariantCulture, out result))
			{
				return true;
			}

			// The out value is reset to zero on failure so callers always receive a defined
			// number.
			result = 0;
			return false;
		}

		/// <summary>Convert the value to double given a <see cref="NumberStyles"/></summary>
		/// <param name="numberStyle">The number style</param>
		/// <param name="value">The value that needs to be converted/parsed</param>
		/// <param name="result">The converted value</param>
		/// <returns>True if converted else false</returns>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
		private static bool ConvertStringToDouble(NumberStyles numberStyle, string value, out double result)
		{
			if (double.TryParse(value, numberStyle, CultureInfo.InvariantCulture, out result))
			{
				return true;
			}

			result = 0;
			return false;
		}

		private static VerificationsResult VerifyIsDecimalAndBetweenRange(PropertyDescription propertyDescription, string value)
		{
			NumberStyles positionStyle = VerifyNumberStyle(propertyDescription.BaseType);

			// If a limit string does not parse, that limit becomes 0, which then narrows the
			// allowed range to that bound.
			ConvertStringToDecimal(positionStyle, propertyDescription.MinValue, out var minValue);
			ConvertStringToDecimal(positionStyle, propertyDescription.MaxValue, out var maxValue);

			if (ConvertStringToDecimal(positionStyle, value, out var valueAsDouble))
			{
				// A value that parses but lies outside the limits is OutOfRange; a value that does
				// not parse at all is InvalidValue.
				if (valueAsDouble < minValue || valueAsDouble > maxValue)
				{
					return VerificationsResult.OutOfRange;
				}
				
				return VerificationsResult.NoError;
			}
			
			return VerificationsResult.InvalidValue;
		}

		private static VerificationsResult VerifyIsFloatAndBetweenRange(PropertyDescription propertyDescription, string value)
		{
			NumberStyles positionStyle = VerifyNumberStyle(propertyDescription.BaseType);

			// For REAL the limits are rounded to float but the value is parsed as double, so a
			// value just beyond float.MaxValue parses and is reported as OutOfRange.
			ConvertStringToDouble(positionStyle, propertyDescription.MinValue, out var minValue);
			ConvertStringToDouble(positionStyle, propertyDescription.MaxValue, out var maxValue);
			if (!propertyDescription.BaseType.ToUpperInvariant().Contains("LREAL"))
			{
				minValue = (float)minValue;
				maxValue = (float)maxValue;
			}

			if (ConvertStringToDouble(positionStyle, value, out var valueAsDouble))
			{
				if (valueAsDouble < minValue || valueAsDouble > maxValue)
				{
					return VerificationsResult.OutOfRange;
				}
				
				return VerificationsResult.NoError;
			}

			return VerificationsResult.InvalidValue;
		}
	}
}
