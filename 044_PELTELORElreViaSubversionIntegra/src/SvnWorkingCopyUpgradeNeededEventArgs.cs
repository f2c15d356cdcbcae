using PELTELOR.ElreVia.Core.Documents;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Event arguments to detect whether a working copy has bee upgradd
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnWorkingCopyUpgradeNeededEventArgs : HandledCancelEventArgs
	{
		/// <summary>
		/// Constructor for the argument class
		/// </summary>
		public SvnWorkingCopyUpgradeNeededEventArgs()
			: base()
		{ }
	}
}
