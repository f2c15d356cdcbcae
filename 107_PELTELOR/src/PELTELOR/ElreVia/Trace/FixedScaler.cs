/*
 * Sets axis ranges and tick spacing entirely from four caller-supplied functions. SetAxisRanges
 * visits every axis: axes of type X use the X pair, every other type uses the Y pair, and the
 * diagram list is not read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.Trace.Configuration.Appearance;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{

	class FixedScaler : IAxisScaler
	{

		private Fun1< PlotAxis, Interval > m_getXInterval;
		private Fun1< PlotAxis, Interval > m_getYInterval;
		private Fun1< PlotAxis, bool > m_getXTickMarkFixedSpacing;
		private Fun1< PlotAxis, bool > m_getYTickMarkFixedSpacing;

		/// <summary>
		/// Each function is called once per matching axis on every SetAxisRanges call, with that
		/// axis as its argument.
		/// </summary>
		public FixedScaler( Fun1< PlotAxis, Interval > getXInterval, Fun1< PlotAxis, Interval > getYInterval, Fun1< PlotAxis, bool > getXTickMarkFixedSpacing, Fun1< PlotAxis, bool > getYTickMarkFixedSpacing )
		{
			m_getXInterval = getXInterval;
			m_getYInterval = getYInterval;
			m_getXTickMarkFixedSpacing = getXTickMarkFixedSpacing;
			m_getYTickMarkFixedSpacing = getYTickMarkFixedSpacing;
		}

		public void SetAxisRanges( IList< PlotAxis > axes, IList< PlotDiagram > diags )
		{
			foreach( PlotAxis axis in axes )
			{
				if( axis.Type == PlotAxisConfig.EType.X )
				{
					axis.SetRange( m_getXInterval( axis ) );
					axis.SetUseTickMarkFixedDistance( m_getXTickMarkFixedSpacing( axis ) );
				}
				else
				{
					axis.SetRange( m_getYInterval( axis ) );
					axis.SetUseTickMarkFixedDistance( m_getYTickMarkFixedSpacing( axis ) );
				}
			}
		}
	}
}
