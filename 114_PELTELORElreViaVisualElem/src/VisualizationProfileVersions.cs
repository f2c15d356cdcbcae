using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The visualisation profile is read on every access and never cached, so the result follows
	/// the current profile.
	/// </summary>
	static class VisualizationProfileVersions
	{
		internal static bool GE_V35_10
		{
			get
			{
				// True when the profile version is at least 3.5.10.0.
				return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 10, 0);
			}
		}
		internal static bool GE_V35_11
		{
			get
			{
				return APEnvironment.VisualProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 11, 0);
			}
		}
	}
}
