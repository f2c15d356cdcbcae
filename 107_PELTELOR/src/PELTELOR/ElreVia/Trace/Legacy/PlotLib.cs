/*
 * Plain int constants: one write flag set to zero, and twelve graph type codes from 0x00 to 0x0B.
 */
using PELTELOR.ElreVia.Trace.Configuration.Variable;
using PELTELOR.ElreVia.Trace.Configuration.TableModel;

namespace PELTELOR.ElreVia.Trace.Legacy
{
	#region PlotLib

	internal static class PlotLib
	{
		public const int PLLS_DONTWRITE = 0;

		#region Graph types

		/// <summary>
		/// NOTYPE is zero, so an int that was never set reads as having no graph type.
		/// </summary>
		public const int GCGT_NOTYPE = 0x00;
		public const int GCGT_LINES_DOTS = 0x01;
		public const int GCGT_POINTS = 0x02;
		public const int GCGT_CURVES = 0x03;
		public const int GCGT_STEPS_DOTS = 0x04;
		public const int GCGT_DOTS = 0x05;
		public const int GCGT_CIRCLEPOINTS = 0x06;
		public const int GCGT_BOXPOINTS = 0x07;
		public const int GCGT_LINES_NO_POINTS = 0x08;
		public const int GCGT_STEPS_NO_POINTS = 0x09;
		public const int GCGT_LINES_POINTS = 0x0A;
		public const int GCGT_STEPS_POINTS = 0x0B;

		#endregion
	}

	#endregion
}
