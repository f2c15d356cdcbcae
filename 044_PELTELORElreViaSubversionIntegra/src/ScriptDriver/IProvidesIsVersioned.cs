using PELTELOR.ElreVia ;
using PELTELOR.ElreVia.Core ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{	
	// This interface can be used to unify any object in the project tree which lives in a versioned
	// project. Will be especially useful for extensions around supporting objects and supporting folders.
	[ReleasedInterface]
	public interface IProvidesIsVersioned
	{
		/// <summary>
		/// The single member; it reaches IExistingVersionedObject through IObjectInVersionedProject
		/// as well as directly.
		/// </summary>
		bool is_versioned { get; }
	}
}
