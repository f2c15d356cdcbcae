/*
 * Maps a drive state data node to a status brush for WPF binding, comparing the node's online
 * value text with entries of its own enumeration list.
 */
using System;
using System.Windows.Data;

using Seldelio.Common.Localisation;

namespace EvreZo.Inverter.BrilaVia.Resources.Converters
{
	internal class DriveOperatingStateToBrushConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// A value that is not a data node leaves ds null, so the next line throws and the
				// catch falls through to the red brush, as does an enumeration list shorter than
				// eight entries.
				var ds = value as EvreZo.Common.IDataElementNode;
				var dso = ds.OnlineValue.ToString();
				if (dso == ds.EnumerationValues[7].ToString()) // run
					return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightGreen);
				if (dso == ds.EnumerationValues[5].ToString()) // fault
					return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);

				return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Orange);
			}
			catch { }

			return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
		}

		public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
