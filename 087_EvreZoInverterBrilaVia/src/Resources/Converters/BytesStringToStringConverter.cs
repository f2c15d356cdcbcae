using System;
using System.Linq;
using System.Windows.Data;

namespace EvreZo.Inverter.BrilaVia.Resources.Converters
{
	/// <summary>
	/// A converter to convert the bytes into KB, MB or GB
	/// </summary>
	public class BytesStringToStringConverter : IValueConverter
	{
		/// <summary>
		/// A method to convert from Bytes to KB, MB or GB with a formatted string
		/// </summary>
		/// <param name="value">The value of bytes to be converted</param>
		/// <param name="targetType">The target conversion type</param>
		/// <param name="parameter">The length of the byte string</param>
		/// <param name="culture">The culture conversion information</param>
		/// <returns>The formatted string</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null, "<DIR>" and zero all show as "0 KB".
			String size = "0 KB";
			if (value != null)
			{
				if (value.ToString() != "<DIR>")
				{
					double bytes = 0;
					// Non-numeric text other than "<DIR>" throws here.
					bytes = System.Convert.ToDouble(value);
					// Use the units of 2
					if (bytes >= 1073741824)
					{
						// "##.##" drops trailing zeros, so 1610612736 bytes shows as "1.5 GB".
						size = String.Format("{0:##.##}", bytes / 1073741824) + " GB";
					}
					else if (bytes >= 1048576)
					{
						size = String.Format("{0:##.##}", bytes / 1048576) + " MB";
					}
					else if (bytes >= 1024)
					{
						size = String.Format("{0:##.##}", bytes / 1024) + " KB";
					}
					else if (bytes > 0 && bytes < 1024)
					{
						size = "1 KB";
					}
				}
			}
			return size;
		}

		/// <summary>
		/// Not Implemented
		/// </summary>
		/// <param name="value">Not Implemented</param>
		/// <param name="targetType">Not Implemented</param>
		/// <param name="parameter">Not Implemented</param>
		/// <param name="culture">Not Implemented</param>
		/// <returns>Not Implemented</returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
