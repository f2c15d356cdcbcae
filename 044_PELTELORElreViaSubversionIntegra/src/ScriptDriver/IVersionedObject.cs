using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Extension script object for PELTELOR.ElreVia.ProjectExplorer.IVersionedObject.
	/// </summary>
	/// <remarks>
	/// This can be retrieved from a <see cref="IVersionedObjectData"/> using its <see cref="IVersionedObjectData.extobj"/>
	/// property inside a <see cref="Action&lt;IVersionedObjectData&gt;"/> delegate (e.g. a user extension command) that works with unversioned objects:
	/// <example>import clr
	/// clr.AddReference('ScriptEngine')
	/// from PELTELOR.ElreVia.ScriptEngine import EP, ExtendedProperty
	/// clr.AddReference('SubversionIntegration')
	/// from PELTELOR.ElreVia.SubversionIntegration.ScriptDriver import IVersionedObject
	/// EP(lambda x:IVersionedObject(x.extobj).commit( "message" ), "(IProjectObject)$(/SubversionIntegration/objdata).==$(#IVersionedObject)&amp;&amp;!(IVersionedObject)$(/SubversionIntegration/objdata).is_external==1" ).extend("/Source/Editor", "", "MyObject commit")
	/// </example>
	/// </remarks>
	[ReleasedInterface]
	public interface IVersionedObject : IObjectInVersionedProject
	{
		/// <summary>
		/// Determines whether to commit the object.
		/// </summary>
		bool ignore_on_commit { get; set; }
		
		/// <summary>
		/// Determines whether the object is locked.
		/// </summary>
		bool is_locked { get; }
		
		/// <summary>
		/// Determines whether there are any modifications.
		/// </summary>
		bool has_modifications { get; }
		
		/// <summary>
		/// Determines whether any child objects are deleted.
		/// </summary>
		bool has_deleted_children { get; }
		
		/// <summary>
		/// Determines whether the object is external.
		/// </summary>
		bool is_external { get; }
		
		/// <summary>
		/// Revert local changes.
		/// </summary>
		void revert(bool recursive=false);

		/// <summary>
		/// Gets the list of deleted children 
		/// (must be committed on next commit).
		/// </summary>
		IList<object> get_deleted_children(bool recursive = false);
		
		/// <summary>
		/// Gets the list of children added in .project.
		/// </summary>
		IList<object> get_children(bool recursive = false);
		
		/// <summary>
		/// Commits the object to repository.
		/// </summary>
		/// <param name="message">A log message for the object.</param>
		/// <param name="recursive">Whether child objects shall be committed too.</param>
		/// <param name="keep_locks">Whether repository locks shall be held after checkin</param>
		/// <param name="keep_changelists">Whether changelists shall be held after checkin</param>
		void commit(string message, bool recursive=true, bool keep_locks=false, bool keep_changelists=false);

		/// <summary>
		/// Locks the object for ownership.
		/// </summary>
		/// <param name="message">A log message.</param>
		/// <param name="steal_lock">Whether to enforce locking if a foreign lock is set.</param>
		void @lock(string message="script lock", bool steal_lock=false);

		/// <summary>
		/// Releases the object lock.
		/// </summary>
		void unlock();
		
		/// <summary>
		/// Find all direct children with a set of names
		/// </summary>
		/// <param name="names">The names to find, no "star" wildcard allowed</param>
		/// <returns>All objects found, empty list if none found</returns>
		IList<object> find(params string[] names);

		/// <summary>
		/// Find all children with a given name
		/// </summary>
		/// <param name="name">The name to find, no "star" wildcard allowed</param>
		/// <param name="recursive">Recursive search or direct children</param>
		/// <returns>All objects found, empty list if none found</returns>
		IList<object> find(string name, bool recursive=false);
	}
}
