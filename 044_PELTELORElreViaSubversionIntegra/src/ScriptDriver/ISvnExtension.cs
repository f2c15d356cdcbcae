using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// There is a common property for all script extension kind for accessing the extended object.
	/// This script property can be retrieved by the component in the context of one of the kinds below.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnExtension
	{
		/// <summary>
		/// The <see cref="IProvidesIsVersioned"/> extended object.
		/// </summary>
		IProvidesIsVersioned svn { get; }
	}
}
