using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// The third version of the status info that the status services hand out (its own members
	/// are not known from the callers).
	/// </summary>
	[ReleasedInterface]
	public interface ISvnStatusInfo3 : ISvnStatusInfo2
	{
	}
}
