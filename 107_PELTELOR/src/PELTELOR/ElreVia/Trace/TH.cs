using static PELTELOR.ElreVia.FPlot.PlotConfig;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.Trace
{
	internal static class TH
	{

		/// <summary>
		/// Graph types that are not listed are drawn as PROP lines.
		/// </summary>
		public static ELineType CvtToLineType( int nGraphType )
		{
			switch( nGraphType )
			{
				case 1:
				case 8:
				case 10:
					return ELineType.PROP;
				case 2:
				case 5:
					return ELineType.AKT;
				case 4:
				case 9:
				case 11:
					return ELineType.TRAPEZ;
				case 0:
					// the type is FUNCTIONTYPE = 0
					return ELineType.AKT;
			}
			return ELineType.PROP;
		}/*CvtToLineType*/

		/// <summary>
		/// Unlisted graph types, including 0, 8 and 9, have no point markers.
		/// </summary>
		public static EPointType CvtToPointType( int nGraphType )
		{
			switch( nGraphType )
			{
				case 1:
				case 4:
				case 5:
					return EPointType.POINT;
				case 2:
				case 10:
				case 11:
					return EPointType.MARKER;
			}
			// the type is FUNCTIONTYPE = 0
			return EPointType.NONE;
		}/*CvtToPointType*/

		/// <summary>
		/// Inverse of CvtToLineType and CvtToPointType: each line and point pair maps to one graph
		/// type code, so converting it back gives the same pair.
		/// </summary>
		public static int CvtToGraphType( ELineType lt, EPointType pt )
		{
			switch( lt )
			{
				case ELineType.AKT:
					switch( pt )
					{
						case EPointType.NONE:
							return 0; // the Graph Type is FUNCTIONTYPE;
						case EPointType.POINT:
							return 5; // the Graph Type is POINTCONNECTTYPE;
						case EPointType.MARKER:
							return 2; // the Graph Type is BALKENTYPE;
					}
					break;
				case ELineType.PROP:
					switch( pt )
					{
						case EPointType.NONE:
							return 8; // the Graph Type is FUNCTIONPROPTYPE;
						case EPointType.POINT:
							return 1; // the Graph Type is POINTCONNECTPROPTYPE;
						case EPointType.MARKER:
							return 10; // the Graph Type is BALKENPROPTYPE;
					}
					break;
				case ELineType.TRAPEZ:
					switch( pt )
					{
						case EPointType.NONE:
							return 9;  // the Graph Type is FUNCTIONTRAPEZTYPE;
						case EPointType.POINT:
							return 4; // the Graph Type is POINTCONNECTTRAPEZTYPE;
						case EPointType.MARKER:
							return 11; // the Graph Type is BALKENTRAPEZTYPE;
					}
					break;
			}
			System.Diagnostics.Debug.Fail( "Internal error" );
			return 0; // the Graph Type is FUNCTIONTYPE as default;
		}/*CvtToGraphType*/


		/// <summary>
		/// Runs the action once on a later UI message-loop tick; the timer stops before the call so
		/// the action runs only once.
		/// </summary>
		public static void ExecuteDelayed( System.Action a )
		{
			Timer timer = new Timer();
			timer.Interval = 1;
			timer.Tick += (object o, System.EventArgs args) =>
			{
				timer.Stop();
				a(); 
			};
			timer.Start();
		}
    }//TH

}
