using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// Loocalized strings
	/// </summary>
	internal class Strings
	{
		// Empty constructor
		public Strings()
		{
		}
	}
}
