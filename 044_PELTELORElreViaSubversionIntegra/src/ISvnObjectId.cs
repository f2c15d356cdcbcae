using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Identifies an object under version control (its members are not known from the callers).
	/// </summary>
	[ReleasedInterface]
	public interface ISvnObjectId
	{
	}
}
