/*
 * Turns record values into IEC-style display text, either by reading them from record bytes
 * through ValueEncoder or by parsing GSDML value strings through GSDMLValue. Both FormatIEC
 * overloads dispatch on the ref's kind (numeric, string, date or duration) and share the static
 * helpers for numbers, dates and durations. When SymbolicValues is set, numbers that have a
 * matching enumeration entry are shown by name.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	class ValueFormatter
	{
		ISO15745Profile gsd;
		bool symbolicValues = false;

		public bool SymbolicValues
		{
			get { return symbolicValues; }
			set { symbolicValues = value; }
		}

		internal ValueFormatter(ISO15745Profile gsd)
		{
			this.gsd = gsd;
		}
		/// <summary>
		/// Kinds outside these four yield an empty string, and strings that are not visible strings
		/// are shown as a hex byte array.
		/// </summary>
		internal string FormatIEC(ValueRef dataRef, ValueEncoder encoder)
		{
			if (dataRef.IsNumeric)
			{
				IConvertible conv = encoder.ReadNumber(dataRef);
				return FormatNumeric(gsd, dataRef, conv, SymbolicValues);
			}
			if (dataRef.IsString)
			{
				if (dataRef.IsVisibleString)
				{
					string str = encoder.ReadVisibleString(dataRef);
					return str;
				}
				else
				{
					byte[] bytes = encoder.ReadBytes(dataRef);
					var text = FormatUtil.CreateIECArrayHex(bytes);
					return text;
				}
			}
			if (dataRef.IsDate)
			{
				DateTime val = encoder.ReadDate(dataRef);
				return FormatDateTime(dataRef, val);
			}
			if(dataRef.IsTimeSpan)
			{
				TimeSpan val = encoder.ReadTimeSpan(dataRef);
				return FormatTimeSpan(dataRef, val);
			}
			return string.Empty;
		}
	

		/// <summary>
		/// A numeric string that GSDMLValue cannot convert falls through to an empty string.
		/// </summary>
		internal string FormatIEC(DataRef dataRef, string stValue)
		{
			GSDMLValue val = new GSDMLValue(dataRef.DataType);
			if (dataRef.IsNumeric)
			{
				IConvertible conv = null;
				if (val.TryConvertNumber(stValue, out conv))
				{
					return FormatNumeric(gsd, dataRef, conv, SymbolicValues);
				}
			}
			else if (dataRef.IsString)
			{
				if (dataRef.IsVisibleString)
				{
					return stValue;
				}
				else //OCTET STRING
				{
					byte[] bytes = val.ReadOctetString(stValue);
					var text = FormatUtil.CreateIECArrayHex(bytes);
					return text;
				}
			}
			else if (dataRef.IsDate)
			{
				DateTime date = val.ReadDate(stValue);
				return FormatDateTime(dataRef, date);
			}
			else if (dataRef.IsTimeSpan)
			{
				TimeSpan span = val.ReadTimeSpan(stValue);
				return FormatTimeSpan(dataRef, span);
			}
			return string.Empty;
		}
		
		internal static string FormatDateTime(ValueRef dataRef, DateTime date)
		{
			switch (dataRef.DataType)
			{
				case RefTypeEnumT.Date:
				case RefTypeEnumT.TimeOfDaywithdateindication:
				case RefTypeEnumT.NetworkTime:
					return date.ToString("yyyy-MM-dd-HH:mm:ss");
				case RefTypeEnumT.TimeOfDaywithoutdateindication:
					return date.ToString("HH:mm:ss");
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Network time differences use the long-duration form in nanoseconds (one tick is 100 ns),
		/// and the others use milliseconds; the T# or LTIME# prefix is stripped.
		/// </summary>
		internal static string FormatTimeSpan(ValueRef dataRef, TimeSpan timeSpan)
		{
			if (dataRef.DataType == RefTypeEnumT.NetworkTimeDifference)
			{
				IConverterToIEC2 conv = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Source) as IConverterToIEC2;
				return conv.GetLDuration(Convert.ToInt64(timeSpan.Ticks * 100)).Replace("LTIME#", string.Empty);
			}
			IConverterToIEC c = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Source);
			return c.GetDuration(Convert.ToInt64(timeSpan.TotalMilliseconds)).Replace("T#", string.Empty);
		}

		/// <summary>
		/// Created on the first read of ConverterToIEC and reused after that.
		/// </summary>
		static IConverterToIEC2 toIEC = null;

		public static IConverterToIEC2 ConverterToIEC
		{
			get 
			{
				if (toIEC == null)
				{
					toIEC = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Source) as IConverterToIEC2;
				}
				return toIEC; 
			}
		}

		/// <summary>
		/// With symbolic display and enum values present, the matching name is returned, and a
		/// value with no match yields an empty string rather than the number. Otherwise floats go
		/// through the IEC real formatter (LReal for Double) and other numbers use ToString.
		/// </summary>
		internal static string FormatNumeric(ISO15745Profile gsd, ValueRef dataRef, IConvertible numericValue, bool symbolic)
		{
			List<KeyValuePair<IConvertible, string>> enumValues = dataRef.CreateEnumValues(gsd);

			if (enumValues.Count > 0 && symbolic == true)
			{
				KeyValuePair<IConvertible, string> enumValue = enumValues.Find((match) => match.Key is IComparable
					&& numericValue is IComparable
					&& (((IComparable)match.Key).CompareTo(numericValue) == 0));

				// Find returns a default pair with a null Value when nothing matches.
				if (enumValue.Value != null) return enumValue.Value;

			}
			else if(dataRef.IsFloat)
			{
				TypeClass complexType = dataRef.TypeCode == TypeCode.Double ? TypeClass.LReal : TypeClass.Real;
				return ConverterToIEC.GetReal(numericValue, complexType);
			}
			else
			{
				return numericValue.ToString();
			}
			return string.Empty;
		}


	}
}
