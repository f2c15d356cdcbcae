using System ;
using System.Collections.Generic ;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia ;
using PELTELOR.ElreVia.Core ;
using PELTELOR.ElreVia.Core.Components ;
using PELTELOR.ElreVia.ScriptEngine ;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	#region interface IDeletedScriptObject
	/// <summary>
	/// Additional script interface for deleted objects.
	/// </summary>
	[ReleasedInterface]
	public interface IDeletedScriptObject: IBaseObject<IDeletedScriptObject>
	{		
		/// <summary>
		/// This is the version-control view of the deleted object, typed as IDeletedVersionedObject
		/// rather than as an existing-object interface.
		/// </summary>
		IDeletedVersionedObject svn{ get; }
		bool is_root { get; }				
		Guid type { get; }	
		Guid guid { get; }	
		IList<Guid> embedded_object_types { get; }	
		/// <summary>
		/// When the optional flag is omitted, it arrives as false, the default for bool.
		/// </summary>
		string get_name( [Optional] bool resolve_localized_display_name );	
		int index { get; }	
		bool is_folder { get; }
		object parent { get; }
		/// <summary>
		/// The project is exposed through IExtendedObject&lt;IScriptProject&gt;, not as a plain
		/// object like parent.
		/// </summary>
		IExtendedObject<IScriptProject> project { get; }	
		int handle { get; }
		/// <summary>
		/// Find a child with given name
		/// </summary>
		/// <param name="names">the name of the child, or an ordered sequence of names of children within each other. Case sensitivity of the name depends on the object type.</param>
		/// <returns>the child or null, if no child with given name is found. If the entity which is searched for cannot be localized, all child entities will be returned.</returns>
		IList<object> find( params string[] names );
		/// <summary>
		/// Find children with given name
		/// </summary>
		/// <param name="name">the name of the child. Case sensitivity of the name depends on the object type.</param>
		/// <param name="recursive">if true, the subnodes are searched, too</param>
		/// <returns>list of found child or empty list, if no child with given name is found. If the entity which is searched for cannot be localized, all child entities will be returned.</returns>
		IList<object> find( string name, [Optional] bool recursive );
		/// <summary>
		/// When recursive is omitted, it arrives as false, the default for bool.
		/// </summary>
		IList<object> get_children( [Optional] bool recursive );
	}
	#endregion
}
