/*
 * Declares the script interface for an unversioned object inside a versioned project, adding one
 * parameterless operation to IObjectInVersionedProject.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Extension script object for PELTELOR.ElreVia.ProjectExplorer.IUnversionedObjectInVersionedProject.
	/// </summary>
	[ReleasedInterface]
	public interface IUnversionedObjectInVersionedProject : IObjectInVersionedProject
	{
		/// <summary>
		/// Takes no arguments and returns nothing; the object it is called on is the target.
		/// </summary>
		void add();
	}
}
