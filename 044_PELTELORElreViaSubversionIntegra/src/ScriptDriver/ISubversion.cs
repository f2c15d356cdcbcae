using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Represents the root object for accessing svn functions from the script driver.
	/// Use $(/SubversionIntegration/Subversion) script property to retrieve it.
	/// </summary>
	[ReleasedInterface]
	public interface ISubversion
	{
		/// <summary>
		/// Checkout a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(String url, String project_path, String project_name, bool as_primary_project=true, bool omit_externals=false);
		
		/// <summary>
		/// Checkout a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(Uri url, String project_path, String project_name, bool as_primary_project=true, bool omit_externals=false);

		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(String url, String project_path, String project_name, Int64 revision, bool as_primary_project=true, bool omit_externals=false);
		
		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(Uri url, String project_path, String project_name, Int64 revision, bool as_primary_project=true, bool omit_externals=false);
		
		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(String url, String project_path, String project_name, DateTime revision, bool as_primary_project=true, bool omit_externals=false);
		
		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(Uri url, String project_path, String project_name, DateTime revision, bool as_primary_project=true, bool omit_externals=false);
		
		/// <summary>
		/// Determines if offline mode is on.
		/// </summary>
		bool offline_mode { get;}
		
		/// <summary>
		/// Sets the offline mode.
		/// </summary>
		/// <param name="mode"><c>True</c> to set offline mode on, <c>false</c> to set it off.</param>
		/// <param name="revalidate_locks">If <c>true</c> the locks for all versioned objects are revalidated.
		/// If there are lot of projects and locked objects this may take longer time,
		/// in this case the lock revalidation might be done by intellisense,
		/// or you can do it manually by calling revalidate_locks() on open projects.</param>
		void set_offline_mode(bool mode, bool revalidate_locks=true);
	}

	/// <summary>
	/// Interface with additional <see cref="ISubversion.checkout"/> overloads for supporting library checkouts.
	/// </summary>
	[ReleasedInterface]
	public interface ISubversion2 : ISubversion
	{
		/// <summary>
		/// Checkout a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <param name="as_library">True, if the project should be opened as a library. This cannot be changed afterwards.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(String url, String project_path, String project_name, [Optional, DefaultParameterValue(true)] bool as_primary_project, [Optional, DefaultParameterValue(false)] bool omit_externals, bool as_library);
		
		/// <summary>
		/// Checkout a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <param name="as_library">True, if the project should be opened as a library. This cannot be changed afterwards.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(Uri url, String project_path, String project_name, [Optional, DefaultParameterValue(true)] bool as_primary_project, [Optional, DefaultParameterValue(false)] bool omit_externals, bool as_library);

		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <param name="as_library">True, if the project should be opened as a library. This cannot be changed afterwards.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(String url, String project_path, String project_name, Int64 revision, [Optional, DefaultParameterValue(true)] bool as_primary_project, [Optional, DefaultParameterValue(false)] bool omit_externals, bool as_library);
		
		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <param name="as_library">True, if the project should be opened as a library. This cannot be changed afterwards.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(Uri url, String project_path, String project_name, Int64 revision, [Optional, DefaultParameterValue(true)] bool as_primary_project, [Optional, DefaultParameterValue(false)] bool omit_externals, bool as_library);
		
		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <param name="as_library">True, if the project should be opened as a library. This cannot be changed afterwards.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(String url, String project_path, String project_name, DateTime revision, [Optional, DefaultParameterValue(true)] bool as_primary_project, [Optional, DefaultParameterValue(false)] bool omit_externals, bool as_library);
		
		/// <summary>
		/// Checkout a particular revision of a project from a Subversion repository.
		/// 
		/// Depending on the connection method established by the <paramref name="url"/> being used, network configuetion might be required.
		/// If connection method is any of <c>svn://</c>, <c>svn+ssh://</c> and <c>https://</c>, please refer to the Subversion documentation.
		/// 
		/// Accepted URL schemes are http(s)://, svn(+ssh)://, file:// and any other custom provider.
		/// </summary>
		/// <param name="url">The  uri of the repository.</param>
		/// <param name="project_path">The destination path directory to checkout the project in.</param>
		/// <param name="project_name">The local name of the opened project.</param>
		/// <param name="revision">The revision to checkout.</param>
		/// <param name="as_primary_project">Check out the project as primary project (used to control SVN settings)</param>
		/// <param name="omit_externals">Omit externals when performing the checkout.</param>
		/// <param name="as_library">True, if the project should be opened as a library. This cannot be changed afterwards.</param>
		/// <returns>The checked out project.</returns>
		IExtendedObject<IScriptProject> checkout(Uri url, String project_path, String project_name, DateTime revision, [Optional, DefaultParameterValue(true)] bool as_primary_project, [Optional, DefaultParameterValue(false)] bool omit_externals, bool as_library);
	}

	/// <summary>
	/// Interface with additional getter functions for SVN information.
	/// </summary>
	[ReleasedInterface]
	public interface ISubversion3 : ISubversion2
	{
		/// <summary>
		/// Retrieve log information for a remote uri.
		/// </summary>
		/// <param name="remote_uri">Either a string or a .NET Uri</param>
		/// <param name="revisions">A unary (revision number or date) or a binary (array of two numbers or dates as range).</param>
		/// <param name="limit">Maximal number of revisions shown.</param>
		/// <param name="stop_on_copy">Stop on any copy or move.</param>
		/// <param name="retrieve_all_properties">Retrieve all available information (even the changed files) - Reduces performance
		/// a lot in client-server repositories.</param>
		/// <returns>A list of logs.</returns>
		System.Collections.Generic.IList<ILogInfo> get_log(object remote_uri, object revisions = null, int limit = 0, bool stop_on_copy = true, bool retrieve_all_properties = false);

		/// <summary>
		/// Raised when a server asks for both a username and a password. The handler fills in
		/// username and password on the request it receives; initialusername is read-only and holds
		/// the name the caller suggested. Because these are multicast Action events, every
		/// subscribed handler gets the same request object, so a later handler can overwrite what
		/// an earlier one set. Handlers return nothing, so the only way to answer is to write to
		/// the request's settable fields.
		/// </summary>
		event Action<IUsernamePasswordAuthenticationRequest> auth_username_password;
		/// <summary>
		/// Raised when only a username is needed. The handler sets username on the request once it
		/// has a valid value. This request has no password field, so a handler written for the
		/// combined request above cannot be reused here without change.
		/// </summary>
		event Action<IUserNameAuthenticationRequest>         auth_username;
		/// <summary>
		/// Raised when only a password is needed. The request type is separate from the
		/// username-only and combined requests, so a script that wants to answer every login prompt
		/// must subscribe to all three events.
		/// </summary>
		event Action<IPasswordAuthenticationRequest>         auth_password;
		/// <summary>
		/// Raised when the server asks for a client certificate. Like the other requests, it
		/// derives from IAuthenticationRequest and is handed to each subscribed handler in turn.
		/// </summary>
		event Action<IClientCertificateRequest>              auth_certificate;
		/// <summary>
		/// Raised when the server's identity has to be accepted or rejected. It is kept apart from
		/// the credential events, so answering login prompts does not also answer this one.
		/// </summary>
		event Action<IServerTrustRequest>                    auth_servertrust;
	}

	/// <summary>
	/// Interface with additional automatically installed event handlers
	/// </summary>
	[ReleasedInterface]
	public interface ISubversion4 : ISubversion3, ISubversion2, ISubversion
	{
		/// <summary>
		/// Raised when the working set changes. ISubversion4 lists ISubversion3, ISubversion2 and
		/// ISubversion again even though ISubversion3 already inherits them; C# allows this and it
		/// adds no members, so an implementation still provides each checkout overload only once.
		/// Adding a member to any of these released interfaces changes the contract for every
		/// implementer.
		/// </summary>
		event Action<ISelectionModificationArgs> working_set_modified;
		/// <summary>
		/// Raised when a change to the working set runs into a conflict. It has its own argument
		/// type, ISelectionModificationConflictArgs, so handlers for the plain modification event
		/// above are not called for conflicts and have to be subscribed separately.
		/// </summary>
		event Action<ISelectionModificationConflictArgs> working_set_modification_conflict;
	}
	
	/// <summary>
	/// Interface for some scripted conflict resolvers
	/// </summary>
	[ReleasedInterface]
	public interface ISubversion5 : ISubversion4, ISubversion3, ISubversion2, ISubversion
	{
		/// <summary>
		/// Global fallback for how conflicts are resolved. A project whose own
		/// project_conflict_resolution_mode is SvnConflictResolutionMode.InheritDefault uses this
		/// value as its effective mode. A project with its own setting ignores it. Changing it
		/// therefore affects every open project that inherits, not just one. For example, if a
		/// project's setting is InheritDefault and this is set to another mode, that project's
		/// effective_conflict_resolution_mode reports the new value without the project being
		/// touched.
		/// </summary>
		SvnConflictResolutionMode default_conflict_resolution_mode {
			get;
			set;
		}
		/// <summary>
		/// Global fallback for automatic locking, used by projects whose project_auto_locking_mode
		/// is SvnAutoLockingMode.InheritDefault. A project's effective auto-locking mode is
		/// gathered by querying its files from Subversion as a whole, so it need not equal this
		/// value even when the project inherits.
		/// </summary>
		SvnAutoLockingMode default_auto_locking_mode {
			get;
			set;
		}
		/// <summary>
		/// Global fallback for whether conflicted files get markup, used by projects whose
		/// project_conflict_resolution_use_markers is SvnConflictUseMarkerMode.InheritDefault. Each
		/// of these three defaults has a matching per-project setting and a read-only effective
		/// value on IVersionedProject2. A project setting other than InheritDefault always takes
		/// precedence over the global default.
		/// </summary>
		SvnConflictUseMarkerMode default_conflict_resolution_use_markers {
			get;
			set;
		}
	}
}
