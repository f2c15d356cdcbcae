using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Extension script object for PELTELOR.ElreVia.ProjectExplorer.IVersionedProject.
	/// </summary>
	/// <remarks>
	/// This can be retrieved from a <see cref="IVersionedProjectData"/> using its <see cref="IVersionedProjectData.extobj"/>
	/// property inside a <see cref="Action&lt;IVersionedProjectData&gt;"/> delegate (e.g. a user extension command) that works with versioned projects:
	/// <example>import clr
	/// clr.AddReference('ScriptEngine')
	/// from PELTELOR.ElreVia.ScriptEngine import EP, ExtendedProperty
	/// clr.AddReference('SubversionIntegration')
	/// from PELTELOR.ElreVia.SubversionIntegration.ScriptDriver import IVersionedProject
	/// EP(lambda x:IVersionedProject(x.extobj).update(), "!$(/SubversionIntegration/prjdata).is_external==1&amp;&amp;!$(/SubversionIntegration/inprj)" ).extend("/ProjectExplorer/Project", "", "Costum Command Commit")
	/// </example></remarks>
	[ReleasedInterface]
	public interface IVersionedProject : IProvidesIsVersioned
	{
		/// <summary>
		/// Commits the project.
		/// </summary>
		/// <param name="message">The log message.</param>
		/// <param name="objects">The list of objects to commit (all modified objects should be included).
		/// The specified objects can be <see cref="IObjectInVersionedProject"/> which denote all files
		/// associated with the object, including auxiliary files, or <see cref="VersionedFileInVersionedProject"/>
		/// which only target a specific file</param>
		/// <param name="keep_locks">Whether repository locks shall be held after checkin</param>
		/// <param name="keep_changelists">Whether changelists shall be held after checkin</param>
		void commit(string message, [Optional]IEnumerable<object> objects, bool keep_locks=false, bool keep_changelists=false);
		
		/// <summary>
		/// Disconnects the project from repository (removes .svn/ .git/ or equivalent).
		/// </summary>
		void disconnect();

		/// <summary>
		/// Includes an external object in the project file tree.
		/// 
		/// NOTE:
		/// Because of the editor architecture of projects with external objects cannot be opened by the virtual
		/// call to IOnlineApplicationManager.LoadDevice triggered in the script driver interface
		/// "open_project_without_objects". Because script files within a project might need more global context,
		/// especially for library projects, the script driver interface is not able to compensate this generically.
		/// It is recommended that a library project should be held as free of externals as possible or the
		/// libraries that use the external library should only used for library development.
		/// </summary>
		/// <param name="url">The url of the external.</param>
		void include_external(string url);
		
		/// <summary>
		/// Includes an external object in the project file tree.
		/// 
		/// NOTE:
		/// Because of the editor architecture of projects with external objects cannot be opened by the virtual
		/// call to IOnlineApplicationManager.LoadDevice triggered in the script driver interface
		/// "open_project_without_objects". Because script files within a project might need more global context,
		/// especially for library projects, the script driver interface is not able to compensate this generically.
		/// It is recommended that a library project should be held as free of externals as possible or the
		/// libraries that use the external library should only used for library development.
		/// </summary>
		/// <param name="url">The url of the external.</param>
		void include_external(Uri url);
		
		/// <summary>
		/// Includes an external object in the project file tree.
		/// 
		/// NOTE:
		/// Because of the editor architecture of projects with external objects cannot be opened by the virtual
		/// call to IOnlineApplicationManager.LoadDevice triggered in the script driver interface
		/// "open_project_without_objects". Because script files within a project might need more global context,
		/// especially for library projects, the script driver interface is not able to compensate this generically.
		/// It is recommended that a library project should be held as free of externals as possible or the
		/// libraries that use the external library should only used for library development.
		/// </summary>
		/// <param name="url">The url of the external.</param>
		/// <param name="revision">The revision to checkout external at.</param>
		void include_external(string url, Int64 revision);
		
		/// <summary>
		/// Includes an external object in the project file tree.
		/// 
		/// NOTE:
		/// Because of the editor architecture of projects with external objects cannot be opened by the virtual
		/// call to IOnlineApplicationManager.LoadDevice triggered in the script driver interface
		/// "open_project_without_objects". Because script files within a project might need more global context,
		/// especially for library projects, the script driver interface is not able to compensate this generically.
		/// It is recommended that a library project should be held as free of externals as possible or the
		/// libraries that use the external library should only used for library development.
		/// </summary>
		/// <param name="url">The url of the external.</param>
		/// <param name="revision">The revision to checkout external at.</param>
		void include_external(Uri url, Int64 revision);
		
		/// <summary>
		/// Includes an external object in the project file tree.
		/// 
		/// NOTE:
		/// Because of the editor architecture of projects with external objects cannot be opened by the virtual
		/// call to IOnlineApplicationManager.LoadDevice triggered in the script driver interface
		/// "open_project_without_objects". Because script files within a project might need more global context,
		/// especially for library projects, the script driver interface is not able to compensate this generically.
		/// It is recommended that a library project should be held as free of externals as possible or the
		/// libraries that use the external library should only used for library development.
		/// </summary>
		/// <param name="url">The url of the external.</param>
		/// <param name="revision">The revision to checkout external at.</param>
		void include_external(string url, DateTime revision);
		
		/// <summary>
		/// Includes an external object in the project file tree.
		/// 
		/// NOTE:
		/// Because of the editor architecture of projects with external objects cannot be opened by the virtual
		/// call to IOnlineApplicationManager.LoadDevice triggered in the script driver interface
		/// "open_project_without_objects". Because script files within a project might need more global context,
		/// especially for library projects, the script driver interface is not able to compensate this generically.
		/// It is recommended that a library project should be held as free of externals as possible or the
		/// libraries that use the external library should only used for library development.
		/// </summary>
		/// <param name="url">The url of the external.</param>
		/// <param name="revision">The revision to checkout external at.</param>
		void include_external(Uri url, DateTime revision);
		
		/// <summary>
		/// Marks the project including all children as resolved, by removing the -conflict files.
		/// </summary>
		void mark_as_resolved();

		/// <summary>
		/// Reloads the project from stored configurations.
		/// </summary>
		void revert(bool recursive=false);
		
		/// <summary>
		/// Updates the project from the repository.
		/// </summary>
		/// <param name="objects">The list of objects to update 
		/// or null to update the complete project.</param>
		/// <param name="recursive">Whether to update externals.</param>
		/// <param name="omit_externals">Whether to omit updating externals when updating the complete project.</param>
		void update([Optional]IEnumerable<object> objects, bool recursive=true, bool omit_externals=false);

		/// <summary>
		/// Updates the project to a specific revision from the repository.
		/// </summary>
		/// <param name="revision">The revision number.</param>
		/// <param name="objects">The list of objects to update 
		/// or null to update the complete project.</param>
		/// <param name="recursive">Whether to update externals.</param>
		/// <param name="omit_externals">Whether to omit updating externals when updating the complete project.</param>
		void update_to(Int64 revision, [Optional]IEnumerable<object> objects, bool recursive=true, bool omit_externals=false);

		/// <summary>
		/// Updates the project to a specific date from the repository.
		/// </summary>
		/// <param name="revision">The revision date.</param>
		/// <param name="objects">The list of objects to update 
		/// or null to update the complete project.</param>
		/// <param name="recursive">Whether to update externals.</param>
		/// <param name="omit_externals">Whether to omit updating externals when updating the complete project.</param>
		void update_to(DateTime revision, [Optional]IEnumerable<object> objects, bool recursive=true, bool omit_externals=false);

		/// <summary>
		/// Switches the project to a remote url.
		/// </summary>
		void @switch(string url);

		/// <summary>
		/// Switches the project to a remote url.
		/// </summary>
		void @switch(Uri url);

		/// <summary>
		/// Switches the project to a specific remote url and revision.
		/// </summary>
		void @switch(string url, Int64 revision);

		/// <summary>
		/// Switches the project to a specific remote url and revision.
		/// </summary>
		void @switch(Uri url, Int64 revision);

		/// <summary>
		/// Switches the project to a specific remote url and revision.
		/// </summary>
		void @switch(string url, DateTime revision);

		/// <summary>
		/// Switches the project to a specific remote url and revision.
		/// </summary>
		void @switch(Uri url, DateTime revision);


		/// <summary>
		/// Gets the list of deleted children 
		/// (must be committed on next commit).
		/// </summary>
		/// <param name="recursive">recursively search also in subprojects and devices</param>
		IList<object> get_deleted_children(bool recursive=false);
		
		/// <summary>
		/// Gets the list of children added in .project.
		/// </summary>
		/// <param name="recursive">recursively search also in subprojects and devices</param>
		IList<object> get_children(bool recursive=false);
		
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

		/// <summary>
		/// Force to reload all locks
		/// </summary>
		void revalidate_locks();
	}
	
	/// <summary>
	/// Interface with merge support over uri.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedProject2 : IVersionedProject
	{
		/// <summary>
		/// Determines whether the effective conflict resolution mode for this project.
		/// This may be the project setting (non-inherited), otherwise the global default mode.
		/// </summary>
		SvnConflictResolutionMode effective_conflict_resolution_mode { get; }
		
		/// <summary>
		/// Determines the project specific conflict resolution mode setting (non-inherited).
		/// Unset this properly to <see cref="SvnConflictResolutionMode.InheritDefault"/>.
		/// </summary>
		SvnConflictResolutionMode project_conflict_resolution_mode { get; set; }

		/// <summary>
		/// Determines the auto-locking mode for this project globally.
		/// This is retrieved through querying all contained files from Subversion as a whole.
		/// Thus the value may equal <see cref="SvnAutoLockingMode.Equals"/> for "some" settings.
		/// Implicitly also considering property inheritance.
		/// </summary>
		SvnAutoLockingMode effective_auto_locking_mode { get; }
	
		/// <summary>
		/// Determines the project specific auto-locking mode setting (non-inherited).
		/// Unset this properly to <see cref="SvnAutoLockingMode.InheritDefault"/>.
		/// </summary>
		SvnAutoLockingMode project_auto_locking_mode { get; set; }
		
		/// <summary>
		/// Determines the project specific setting for markup in conflicted files (non-inherited).
		/// Unset this properly to <see cref="SvnConflictUseMarkerMode.InheritDefault"/>.
		/// </summary>
		SvnConflictUseMarkerMode project_conflict_resolution_use_markers { get; set; }
		
		/// <summary>
		/// Determines the effective setting for markup in conflicted files. This may be the project setting (non-inherited), otherwise the global default mode.		/// </summary>
		SvnConflictUseMarkerMode effective_conflict_resolution_use_markers { get; }
		
		/// <summary>
		/// Performs a merge operation from given sources to this local project.
		/// Please note that this only covers the projects files like .project/.library, .transfer/.export, .compile-info and also <see cref="IObjectInVersionedProject"/>.
		/// </summary>
		/// <param name="url">URL to the source to merge from</param>
		/// <param name="flags">Merge flags</param>
		/// <param name="revision_ranges">Either a single revision, a list of revisions, 2-tuple representing a single merge range as [start,end] or a list of ranges
		/// Examples: [10, 11, 13]
		///           (2, 3)
		///           [(2,3), (7,8), (12,14)]
		///           12
		///</param>
		void merge(Uri url, SvnMergeFlags flags, object revision_ranges);

		/// <summary>
		/// Performs a merge operation from given sources to this local project.
		/// Please note that this only covers the projects files like .project/.library, .transfer/.export, .compile-info and also <see cref="IObjectInVersionedProject"/>.
		/// </summary>
		/// <param name="url">URL to the source to merge from</param>
		/// <param name="flags">Merge flags</param>
		/// <param name="revision_ranges">Either a single revision, a list of revisions, 2-tuple representing a single merge range as [start,end] or a list of ranges
		/// Examples: [10, 11, 13]
		///           (2, 3)
		///           [(2,3), (7,8), (12,14)]
		///           12
		///</param>
		void merge(string url, SvnMergeFlags flags, object revision_ranges);
	}
	

	/// <summary>
	/// Interface with additional <see cref="IVersionedProject"/> methods.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedProject3 : IVersionedProject2
	{
		/// <summary>
		/// Locks the provided objects or all if no filter provided
		/// </summary>
		/// <param name="objects">The list of objects to lock 
		/// or null to lock all versioned objects in the project.</param>
		/// <param name="message">A log message.</param>
		/// <param name="steal_lock">Whether to enforce locking if a foreign lock is set.</param>
		void @lock([Optional]IEnumerable<object> objects, string message="script lock", bool steal_lock=false);

		/// <summary>
		/// Unlocks the provided objects or all if no filter provided
		/// </summary>
		/// <param name="objects">The list of objects to unlock 
		/// or null to unlock all versioned objects in the project.</param>
		void unlock([Optional]IEnumerable<object> objects);
		
	}
}
