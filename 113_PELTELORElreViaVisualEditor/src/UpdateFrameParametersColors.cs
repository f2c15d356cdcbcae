/*
 * Background colors for value cells, one per edit state. The fields are not read-only, so
 * assigning one changes it for every later use.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Colors for cell values
	/// </summary>
	public static class UpdateFrameParametersColors
	{
		public static Color NothingToDo				= Color.White;
		public static Color OldValueCopied			= Color.LightYellow;
		public static Color ValueEdited				= Color.LightGreen;
		public static Color NothingConfiguredYet	= Color.WhiteSmoke;	
	}	
}
