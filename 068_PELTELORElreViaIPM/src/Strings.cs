/*
 * An internal class with no fields or members besides its constructor.
 */
#region Using Directives


#endregion

#pragma warning disable 1591       // Ignore missing XML comments
namespace PELTELOR.ElreVia.IPM
{
	internal class Strings
	{
		/// <summary>
		/// Has nothing to initialize, so construction does no work.
		/// </summary>
		public Strings()
		{
		}
	}
}
