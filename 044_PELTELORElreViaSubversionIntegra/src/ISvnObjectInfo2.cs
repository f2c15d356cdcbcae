using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// The second version of the object info, which the profile info extends (its own members are
	/// not known from the callers).
	/// </summary>
	[ReleasedInterface]
	public interface ISvnObjectInfo2 : ISvnObjectInfo
	{
	}
}
