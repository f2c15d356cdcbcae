/*
 * Reports true only when a device version, taken from an Int64's packed bytes or from dotted text,
 * is exactly 4.16.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace EvreZo.Inverter.BrilaVia.Resources.Converters
{
	public class NonCertifiedProfinetConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			Version compareVersion = new Version(4, 16);
			Version deviceVersion = new Version(0, 0);
			try
			{
				// With little-endian byte order, bytes 3 and 2 are read as major and minor; a
				// value that is not a boxed Int64 throws into the text parse, and if that fails
				// too the result is false.
				byte[] bytes = BitConverter.GetBytes((Int64)value);
				deviceVersion = new Version(bytes[3], bytes[2]);
			}
			catch
			{
				try
				{
					String[] split = value.ToString().Split('.');
					deviceVersion = new Version(Int32.Parse(split[0]), Int32.Parse(split[1]));
				}
				catch { return false; }
			}

			return deviceVersion.Major == compareVersion.Major && deviceVersion.Minor == compareVersion.Minor;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (System.Convert.ToBoolean(value))
				return parameter;
			return null;
		}
	}
}
