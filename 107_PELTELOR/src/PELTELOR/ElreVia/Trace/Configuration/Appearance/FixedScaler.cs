/*
 * Sets plot axis ranges from the configured axis settings, not from the plotted data.
 * SetAxisRanges handles each axis in turn. A time axis gets its interval from the time settings'
 * scale mode, and every other axis gets the y settings' min-max interval. Each axis then takes its
 * fixed tick spacing flag from the same settings it was ranged with.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.TraceObject;


namespace PELTELOR.ElreVia.Trace.Configuration.Appearance
{
	/// <summary>
	/// This implementation works on the data defined by Plot settings parameters.
	/// </summary>
	internal sealed class FixedScaler : IAxisScaler
	{
		IAxisSettings2 _timeAxisSettings;
		IAxisSettings2 _yAxisSettings;
		
		#region Public methods
		
		internal FixedScaler(IAxisSettings2 timeAxisSettings, IAxisSettings2 yAxisSettings)
		{
			_timeAxisSettings = timeAxisSettings;
			_yAxisSettings = yAxisSettings;
		}

        /// <summary>
        /// sets axis ranges and sets tickmark fixed distances.
        /// </summary>
        /// <param name="axes">axis</param>
        /// <param name="diags">diagram</param>
		public void SetAxisRanges(IList<PlotAxis> axes, IList<PlotDiagram> diags)
		{
			foreach(PlotAxis axis in axes)
			{
				IAxisSettings2 axisSettings = null;
				bool useTickMarks = false;
                // Any axis whose type is not T is treated as the y axis.
                if (axis.Type == PlotAxisConfig.EType.T)
                {
                    axis.SetRange(GetTInterval(axis));
                    axisSettings = _timeAxisSettings;
                }
                else
                {
                    axis.SetRange(GetYInterval(axis));
                    axisSettings = _yAxisSettings;
                }
				if (axisSettings != null)
					useTickMarks = axisSettings.TickMarkFixedSpacing;

                axis.SetUseTickMarkFixedDistance(useTickMarks);
			}
		}
		
		#endregion

		#region Helpers

        /// <summary>
        /// gets the time interval
        /// </summary>
        /// <param name="aT">axis</param>
        /// <returns>plot area</returns>
        private Interval GetTInterval(PlotAxis aT)
        {
            IAxisSettings axis = _timeAxisSettings;
            Interval interval = Interval.Identity();
            // Auto and MinMax give [MinVal, max(MinVal, MaxVal)]; for example, Min 5 and Max 2
            // give [5, 5]. Range gives [0, Range], with a negative range clamped to 0. Any other
            // mode keeps Interval.Identity().
            switch (axis.Mode)
            {
                case EAxisScaleMode.Auto:
                case EAxisScaleMode.MinMax:
                    interval = new Interval(axis.MinVal, Math.Max(axis.MinVal, axis.MaxVal));
                    break;

                case EAxisScaleMode.Range:
                    interval = new Interval(0.0, Math.Max(0.0, axis.Range));
                    break;

                default:
                    break;
            }
            return interval;
        }


        /// <summary>
        /// gets the time difference
        /// </summary>
        /// <param name="aY">axis</param>
        /// <returns>span interval</returns>
        private Interval GetYInterval(PlotAxis aY)
        {
            IAxisSettings axis = _yAxisSettings;
            // The upper bound is clamped the same way as for time, so an inverted pair collapses
            // to a zero-width interval at MinVal. The axis mode is not consulted.
            return new Interval(axis.MinVal, Math.Max(axis.MinVal, axis.MaxVal));
        }
        
        #endregion
	}
}
