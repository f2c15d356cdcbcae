/*
 * Formats one property of a parameter data node as report text, given the node and a display mode
 * from a multi-binding and the property name as the converter parameter. The property is read by
 * reflection, then value-like properties are reshaped: IEC time text is normalised, integer types
 * can show as binary or hex, IP parameters as dotted addresses, uint arrays lose trailing zeros,
 * and reals are rounded to their precision.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Data;

using EvreZo.Common;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.Resources.Converters
{
	public class ReportValueConverter : IMultiValueConverter
	{
		/// <summary>
		/// Maps integer type names to their width in hex digits; the binary width is four times
		/// this.
		/// </summary>
		private Dictionary<string, int> displayModeTypes = new Dictionary<string, int>();
		private Dictionary<string, int> paddingWidths = new Dictionary<string, int>();

		public ReportValueConverter()
		{
			displayModeTypes.Add("byte", 2);
			displayModeTypes.Add("word", 4);
			displayModeTypes.Add("dword", 8);
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Ids whose value, original value and default value are left blank in the report, just
			// like those of read-only nodes.
			List<Int64> indulgeParameters = new List<Int64> { 977, 1116, 1121, 1125, 1109, 1258, 1129, 1134, 1551 };

			String ret = String.Empty;
			try
			{
				IDataElementNode6 dataNode = values[0] as IDataElementNode6;
				String valueSelect = parameter as String;
				if ((valueSelect == "Value" || valueSelect == "OriginalValue" || valueSelect == "DefaultValue") && (dataNode.IsReadOnly || indulgeParameters.Contains(dataNode.ParameterId)))
				{
					return String.Empty;
				}

				// values[1] must be the text of a DisplayMode member; anything else throws and the
				// cell shows Failed.
				DisplayMode displayMode = (DisplayMode)Enum.Parse(typeof(DisplayMode), values[1].ToString());
				// The parameter names a public property of the node; a missing property or a null
				// value throws into the Failed path.
				String valueString = dataNode.GetType().GetProperty(valueSelect).GetValue(dataNode, null).ToString();
				if (!String.IsNullOrEmpty(valueString))
				{
					ret = valueString;
					// Only these value-like properties get the formatting below; any other
					// property is returned as plain text.
					if (valueSelect != "Value" && valueSelect != "ValueInDriveAtLogin" && valueSelect != "OriginalValue" && valueSelect != "OnlineValue" && valueSelect != "DefaultValue" && valueSelect != "Min" && valueSelect != "Max")
					{
						return ret;
					}

					if (valueSelect == "DefaultValue")
					{
						// Dependant children show * for their default, and string defaults are
						// left blank.
						if (dataNode.IsDependantChild)
						{
							return "*";
						}
						else if (dataNode.Type.ToLowerInvariant().StartsWith("string"))
						{
							return String.Empty;
						}
					}

					if (dataNode.Type.ToLowerInvariant().StartsWith("time"))
					{
						TimeSpan? time = IecDateTimeToDateTime(valueString);
						if (time != null)
						{
							ret = DateTimeToString(time.Value);
						}
					}
					if (displayModeTypes.ContainsKey(dataNode.Type.ToLowerInvariant()))
					{
						switch (displayMode)
						{
							// A word, for instance, pads to 16 binary digits, so 5 shows as
							// 0000000000000101.
							case DisplayMode.BinaryView:
								// Binary Decimal Conversion from MSB to LSB
								ret = System.Convert.ToString(Int64.Parse(valueString), 2).PadLeft(displayModeTypes[dataNode.Type.ToLowerInvariant()] * 4, '0');
								break;
							case DisplayMode.HexView:
								ret = System.Convert.ToString(Int64.Parse(valueString), 16).ToUpperInvariant();
								// A byte value of 10 becomes 0x0A.
								ret = "0x" + ret.PadLeft(displayModeTypes[dataNode.Type.ToLowerInvariant()], '0');
								break;
						}

					}
					if (((IHasIsIpAddress)dataNode).IsIpAddress)
					{
						// Text that is not an unsigned 32-bit number gives IPAddress.None.
						ret = UInt32ToIPAddress(valueString).ToString();
					}
					if (dataNode.Type.ToLowerInvariant().StartsWith("array") && dataNode.Type.ToLowerInvariant().EndsWith("uint"))
					{
						// A trailing run of zero elements collapses, so {1,2,0,0} becomes
						// {1,2,...}.
						ret = Regex.Replace(ret, @"(,0)+\}", ",...}");
					}
					if (dataNode.Type.ToLowerInvariant().StartsWith("real") && dataNode.Precision != null)
					{
						// Precision 2 gives the format 0.00, so 1.5 prints as 1.50.
						String format = "0." + String.Empty.PadRight(dataNode.Precision.Value, '0');
						ret = decimal.Parse(ret).ToString(format);
					}
				}
			}
			catch
			{
				return "Failed";
			}
			return ret;
		}

		public object Convert(object[] value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Renders a span as IEC time text in the smallest form that fits: 90.5 s gives
		/// T#1m30.500s, and spans of an hour or more count whole hours, so 26 h gives T#26h0m0s.
		/// </summary>
		private String DateTimeToString(TimeSpan d)
		{
			if (d == TimeSpan.Zero)
			{
				return String.Format("T#{0:D}s", d.Seconds);
			}
			else if (d.TotalSeconds < 1)
			{
				return String.Format("T#{0:D}ms", d.Milliseconds);
			}
			else if (d.TotalSeconds < 60)
			{
				if (d.Milliseconds != 0)
				{
					return String.Format("T#{0:D}.{1:D3}s", d.Seconds, d.Milliseconds);
				}
				return String.Format("T#{0:D}s", d.Seconds);
			}
			else if (d.TotalMinutes < 60)
			{
				if (d.Milliseconds != 0)
				{
					return String.Format("T#{0:D}m{1:D}.{2:D3}s", d.Minutes, d.Seconds, d.Milliseconds);
				}
				return String.Format("T#{0:D}m{1:D}s", d.Minutes, d.Seconds);
			}
			else if (d.TotalHours < 24)
			{
				if (d.Milliseconds != 0)
				{
					return String.Format("T#{0:D}h{1:D}m{2:D}.{3:D3}s", (int)d.TotalHours, d.Minutes, d.Seconds, d.Milliseconds);
				}
				return String.Format("T#{0:D}h{1:D}m{2:D}s", (int)d.TotalHours, d.Minutes, d.Seconds);

			}
			else
			{
				if (d.Milliseconds != 0)
				{
					return String.Format("T#{0:D}h{1:D}m{2:D}.{3:D3}s", (int)d.TotalHours, d.Minutes, d.Seconds, d.Milliseconds);
				}

				return String.Format("T#{0:D}h{1:D}m{2:D}s", (int)d.TotalHours, d.Minutes, d.Seconds);
			}
		}

		private TimeSpan? IecDateTimeToDateTime(String iecTime)
		{
			try
			{
				if (iecTime != null)
				{
					TimeSpan time = TimeSpan.Zero;
					// Accepts T# or TIME# followed by optional day, hour, minute, second and
					// millisecond parts; the (?!s) keeps the m of ms from being read as minutes.
					Match timeMatch = new Regex(@"(?:T|TIME)\#((?<Day>\d*)d)?((?<Hour>\d*)h)?((?<Min>\d*)m(?!s))?((?<Sec>\d+\.?\d*)s)?((?<MilliSecExplicit>\d*)ms)?",
						RegexOptions.IgnoreCase).Match(iecTime);

					if (timeMatch.Success)
					{
						int seconds = 0;
						int MilliSeconds = ParseTimePart(timeMatch, "MilliSecExplicit");

						String secondsString = timeMatch.Groups["Sec"].Value;
						if (!String.IsNullOrEmpty(secondsString))
						{
							if (secondsString.Contains("."))
							{
								String[] secondsSplit = secondsString.Split('.');
								seconds = int.Parse(secondsSplit[0]);
								// The fraction is padded to three digits and added as
								// milliseconds, so 1.5s adds 500 ms.
								MilliSeconds += int.Parse(secondsSplit[1].PadRight(3, '0'));
							}
							else
							{
								seconds = int.Parse(secondsString);
							}
						}
						time = new TimeSpan(ParseTimePart(timeMatch, "Day"), ParseTimePart(timeMatch, "Hour"), ParseTimePart(timeMatch, "Min"), seconds, MilliSeconds);
					}
					else
					{
						// Text without T# or TIME# is read as a whole number of milliseconds, or
						// as zero if it is not one.
						int value = 0;
						int.TryParse(iecTime, out value);
						time = new TimeSpan(0, 0, 0, 0, value);
					}
					return time;
				}
			}
			catch
			{
			}
			return null;
		}

		private Int32 ParseTimePart(Match match, String groupName)
		{
			try
			{
				return (String.IsNullOrEmpty(match.Groups[groupName].Value) ? 0 : Int32.Parse(match.Groups[groupName].Value));
			}
			catch { return 0; }
		}

		private IPAddress UInt32ToIPAddress(String address)
		{
			try
			{
				UInt32 addressUInt = 0;
				if (UInt32.TryParse(address, out addressUInt))
				{
					// The number is split most significant byte first, so 3232235777 gives
					// 192.168.1.1.
					return new IPAddress(new byte[]
						{
							(byte)((addressUInt >> 24) & 0xFF),
							(byte)((addressUInt >> 16) & 0xFF),
							(byte)((addressUInt >>  8) & 0xFF),
							(byte) (addressUInt        & 0xFF)
						});
				}
			}
			catch { } // ignore and run through to return IPAddress.None
			return IPAddress.None;
		}
	}
}
