using System;
using System.Globalization;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.Trend.InitialValueProvider
{
	/// <summary>
	/// Provides an initial value for <see cref="System.DateTime "/> type, time format pattern control.
	/// </summary>
	[TypeGuid("{75F08C9B-2E89-447D-A28A-826A9BCA2C05}")]
	internal sealed class TimeFormatPatternInitialValueProvider : IInitialValueProvider
	{
		#region IInitialValueProvider Members
		
		/// <summary>
		/// Gets the initial value for a <see cref="System.DateTime "/> type, time format pattern control based on CurrentCulture.
		/// </summary>
		/// <param name="basicTypeNode"> Basic type node to spezify the correct control.</param>
		/// <returns>A time format pattern with an appended time format format string.</returns>
		public object GetInitialValue(IBasicTypeNode basicTypeNode)
		{
			// Appends ":ms" to the culture's long time pattern, so a pattern such as "HH:mm:ss"
			// becomes "HH:mm:ss:ms"; the result follows the culture in effect when the value is
			// requested.
			return CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + ":ms";
		}

		#endregion
	}

	/// <summary>
	/// Provides an initial value for <see cref="System.DateTime "/> type, date format pattern control.
	/// </summary>
	[TypeGuid("{DEB51002-F65A-44BF-A607-77172AFA1887}")]
	internal sealed class DateFormatPatternInitialValueProvider : IInitialValueProvider
	{
		#region IInitialValueProvider Members

		/// <summary>
		/// Gets the initial value for a <see cref="System.DateTime "/> type, date format pattern control based on CurrentCulture.
		/// </summary>
		/// <param name="basicTypeNode"> Basic type node to spezify the correct control.</param>
		/// <returns>The short date format pattern.</returns>
		public object GetInitialValue(IBasicTypeNode basicTypeNode)
		{
			// The culture's short date pattern is returned as it stands, so the default differs
			// between user locales.
			return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
		}

		#endregion
	}
}
