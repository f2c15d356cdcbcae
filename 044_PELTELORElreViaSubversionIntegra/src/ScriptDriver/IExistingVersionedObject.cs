/*
 * Script operations on a versioned object present in the project: resolving or marking conflicts,
 * adding an external by URL with an optional revision number or date, and updating to head or to a
 * given revision.
 */
using System ;
using PELTELOR.ElreVia ;
using PELTELOR.ElreVia.Core ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{	
	[ReleasedInterface]
	public interface IExistingVersionedObject : IVersionedObject, IObjectInVersionedProject, IProvidesIsVersioned
	{
		void resolve_conflict( SvnResolution resolution );
		void mark_as_resolved();
		void include_external( string url );
		void include_external( Uri url );
		void include_external( string url, long revision );
		void include_external( Uri url, long revision );
		void include_external( string url, DateTime revision );
		void include_external( Uri url, DateTime revision );
		/// <summary>
		/// With the defaults, a plain update() is recursive and includes externals.
		/// </summary>
		void update( bool recursive = true, bool omit_externals = false );
		void update_to( long revision, bool recursive = true, bool omit_externals = false );
		void update_to( DateTime revision, bool recursive = true, bool omit_externals = false );
	}
}
