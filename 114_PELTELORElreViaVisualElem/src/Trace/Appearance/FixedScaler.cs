using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
	/// <summary>
	/// Gives the appearance dialog's preview fixed axis ranges taken from the appearance settings
	/// (its time axis and common Y axis) instead of fitting them to recorded data. The settings are
	/// read at each call, so the preview follows the edits of the working copy.
	/// </summary>
	internal sealed class FixedScaler : IAxisScaler
	{
		private readonly IAppearanceSettings _appearanceSettings;

		internal FixedScaler(IAppearanceSettings appearanceSettings)
		{
			_appearanceSettings = appearanceSettings;
		}

		public void SetAxisRanges(IList<PlotAxis> axes, IList<PlotDiagram> diags)
		{
			foreach (PlotAxis axis in axes)
			{
				IAxisSettings axisSettings;
				if (axis.Type == PlotAxisConfig.EType.T)
				{
					axisSettings = _appearanceSettings.TimeAxis;
					axis.SetRange(GetTInterval(axisSettings));
				}
				else
				{
					axisSettings = _appearanceSettings.YAxisCommon;
					axis.SetRange(new Interval(axisSettings.MinVal, Math.Max(axisSettings.MinVal, axisSettings.MaxVal)));
				}
				IAxisSettings2 axisSettings2 = axisSettings as IAxisSettings2;
				axis.SetUseTickMarkFixedDistance(axisSettings2 != null && axisSettings2.TickMarkFixedSpacing);
			}
		}

		/// <summary>
		/// Auto and MinMax give the range from the minimum to the maximum (an empty one at the minimum
		/// when the maximum is below it), Range the range from 0.
		/// </summary>
		private static Interval GetTInterval(IAxisSettings axis)
		{
			switch (axis.Mode)
			{
				case EAxisScaleMode.Auto:
				case EAxisScaleMode.MinMax:
					return new Interval(axis.MinVal, Math.Max(axis.MinVal, axis.MaxVal));
				case EAxisScaleMode.Range:
					return new Interval(0.0, Math.Max(0.0, axis.Range));
				default:
					return Interval.Identity();
			}
		}
	}
}
