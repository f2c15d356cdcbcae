using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Share information about the version of the visu client code generation that the editor understands.
	/// </summary>
	public static class ClientPaintVersionUtilities
	{
		/// <summary>
		/// Gets the version number as a 32-bit integer.
		/// </summary>
		public static Int32 VersionNumber
		{
			// Fixed generation version that the editor understands.
			get { return 4; }
		}
	}
}
