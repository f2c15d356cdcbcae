/*
 * Scales plot axes from the AxisViewSettings kept in each axis config's tag. The first X axis
 * fixes the shared X range, which is pushed to every plot. Each diagram's Y axis takes either the
 * padded union of its plots' Y extents (Auto mode) or the stored limits, and the applied range is
 * written back into those settings.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Trace.Configuration.Appearance;

namespace PELTELOR.ElreVia.Trace
{
	class FPlotScaler : IAxisScaler
	{
		public FPlotScaler()
		{
		}

		public void SetAxisRanges( IList<PlotAxis> axes, IList<PlotDiagram> diags )
		{
			// Used when no axis has type X.
			Interval iXrange = new Interval( 0.0, 10000.0 );

			foreach( PlotAxis axis in axes )
			{
				if( axis.Type == PlotAxisConfig.EType.X )
				{
					AxisViewSettings vs = (AxisViewSettings)axis.Config.tag;
					// Math.Max keeps the upper bound at least dTMin, so inverted settings such as
					// 5..2 become 5..5.
					iXrange = new Interval( vs.dTMin, Math.Max( vs.dTMin, vs.dTMax ) );
					axis.SetRange( iXrange );
					axis.SetUseTickMarkFixedDistance( HasFixedSpacing( vs ) );
					break;
				}
			}

			foreach( PlotDiagram diag in diags )
			{
				AxisViewSettings svs = (AxisViewSettings)diag.AxisY.Config.tag;

				Interval iYRange = Interval.Identity();

				foreach( Plot plot in diag.Plots )
				{
					plot.SetXRange( iXrange );
					if( svs.mode == EAxisScaleMode.Auto )
					{
						Interval iR = plot.ComputeMinMaxY();
						iYRange = Interval.Union( iYRange, iR );
					}
					TraceSignal tsig = (TraceSignal)plot.Config.tag;
					// A signal is flagged out of range when its buffered time range does not meet
					// the X range.
					tsig.SetOutOfRange( !Interval.Intersects( iXrange, tsig.Buffer.GetTimeRange( -1 ) ) );
				}

				Interval iAppliedRange = Interval.Identity();
				// Padding is 5% of the length, so 10..30 gets 1 on each side and becomes 9..31; a
				// flat range at 4 gets 2 and becomes 2..6, and a flat range at 0 becomes -1..1.
				if( svs.mode == EAxisScaleMode.Auto && !iYRange.IsIdentity() )
				{
					// add some space between determined y range and bounding rect.
					double dBuff = iYRange.Length == 0.0 ? ( iYRange.Min == 0.0 ? 1.0 : Math.Abs( iYRange.Min ) * 0.5 ) : iYRange.Length * 0.05;
					double dYMin = Math.Max( double.MinValue, iYRange.Min - dBuff );
					double dYMax = Math.Min( double.MaxValue, iYRange.Max + dBuff );
					// True when dYMax - dYMin would exceed double.MaxValue; the range is then
					// recentred on its midpoint, which is built from halves so it cannot overflow.
					if( dYMin < double.MinValue + dYMax )
					{
						// compute largest visible range
						double m = dYMin / 2 + dYMax / 2;
						dYMin = m - ( double.MaxValue / 2 );
						dYMax = m + ( double.MaxValue / 2 );
					}
					iAppliedRange = new Interval( dYMin, dYMax );
				}
				else
					iAppliedRange = new Interval( svs.dTMin, Math.Max( svs.dTMin, svs.dTMax ) );
				diag.AxisY.SetRange( iAppliedRange );
				svs.dTMin = iAppliedRange.Min;
				svs.dTMax = iAppliedRange.Max;

				diag.AxisY.SetUseTickMarkFixedDistance( HasFixedSpacing( svs ) );
			}
		}

		private static bool HasFixedSpacing( AxisViewSettings vs )
		{
			switch( vs.mode )
			{
				case EAxisScaleMode.Auto:
					return false;
				case EAxisScaleMode.AutoAdapt:
				case EAxisScaleMode.Fixed:
					return vs.bTickMarkFixedDistance;
				default:
					Debug.Fail( "Internal error" );
					return false;
			}
		}
	}
}
