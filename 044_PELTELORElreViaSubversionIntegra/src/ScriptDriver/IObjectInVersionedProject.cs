/*
 * Adds a deleted-state query to objects that report whether they are versioned.
 */
using PELTELOR.ElreVia ;
using PELTELOR.ElreVia.Core ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{	
	[ReleasedInterface]
	public interface IObjectInVersionedProject : IProvidesIsVersioned
	{
		bool is_deleted { get; }
	}
}
