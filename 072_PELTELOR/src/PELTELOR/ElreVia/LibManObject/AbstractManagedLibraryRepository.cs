using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
    /// Base class for library repository implementations.
	/// </summary>
	public abstract class AbstractManagedLibraryRepository : GenericObject2, IManagedLibraryRepository5
	{
		#region Members
		/// <summary>
		/// These fields are null until the first subscriber is added. Access to them goes only
		/// through the event accessors and the On methods.
		/// </summary>
		private WeakMulticastDelegate _ehInstalled;
		private WeakMulticastDelegate _ehUninstalled;
		#endregion Members

		#region Properties
        /// <summary>
        /// Gets or sets the root path where the library profiles are stored in. Can be full path or filename
        /// </summary>
        /// <value>The root folder.</value>
        /// <see cref="Name"/>
        public abstract string RootFolder { get; set; }

        /// <summary>Get or set the name of the library repository</summary>
        /// <remarks>Can be filename, unique name depending on implementation</remarks>
        public abstract string Name { get; set; }
        /// <summary>Indicates whether the repository may be modified (requires <see cref="IProject"/> object)</summary>
        public abstract bool Editable { get; }
		#endregion Properties

		#region ToString
		/// <summary>
		/// Converts the value of this instance to its equivalent string representation. This will 
		/// return the same value as the property <see cref="Name"/>
		/// </summary>
		/// <returns>
		/// A string that represents the value of this instance. 
		/// </returns>
		/// <seealso cref="Name"/>
		public override string ToString()
		{
			// Name is abstract, so the result depends on the implementation and may be a file name
			// or some other unique name. It may also be null if the implementation leaves it
			// unset.
			return Name;
		}
		#endregion ToString

		#region Managed library management
		/// <summary>
		/// Checks the state of the library repository
		/// </summary>
		/// <param name="messages">Array of messages (errors, etc.)</param>
		/// <returns/>
		public abstract bool CheckConsistency(out string[] messages);

        /// <summary>Return the number of <see cref="IManagedLibrary"/> contained by this repository</summary>
        /// <returns />
        public abstract int GetLibraryCount();

		/// <summary>
        /// Gets the <see cref="IManagedLibrary"/> identified by the DisplayName. This is NOT the library profile name!
		/// </summary>
		/// <param name="stDisplayName">Display name of the library. This is NOT the library profile name!</param>
		/// <returns>The library described by the profile or null if the requested library could not be  loaded.</returns>
		public abstract IManagedLibrary GetLibrary(string stDisplayName);

		/// <summary>
        /// Gets the libraries contained in this repository.
		/// </summary>
        /// <returns>
        /// An array containing all libraries. The array is ordered by the priority of the library.
        /// </returns>
		public abstract IManagedLibrary[] GetAllLibraries();
		
		/// <summary>
        /// Adds a <see cref="IManagedLibrary"/> into the repository and installs it.
		/// </summary>
        /// <param name="stPath">The path to the virtual library profile or to the physical library.</param>
		/// <param name="bOverwrite">
        /// Indicates whether an already installed library with same display name 
        /// should be overwritten. If false the method throws an exception if a library of same display name 
        /// is already installed.
        /// </param>
        /// <returns>The newly added library</returns>
		/// <exception cref="System.IO.FileNotFoundException">Thrown when <paramref name="stPath"/> could not be found</exception>
        /// <exception cref="UnauthorizedAccessException">Application rights are insufficient for this operation (e.g. write access to global directory)</exception>
        /// <exception cref="IOException">In case the need of an overwrite has been denied by the callback.</exception>
		/// <exception cref="InvalidManagedLibraryException">Thrown when the library to be installed has a name that must not be installed</exception>
		/// <exception cref="TamperedLibraryException">Thrown when the library to be installed has been tampered with</exception>
		/// <exception cref="LibraryVersionConflictException">
        /// Library of same display name is already installed and <paramref name="bOverwrite"/> is false.
        /// </exception>
		/// <exception cref="ObjectDisposedException">
        /// This object or any of the aggregated objects have already been disposed. 
        /// See <see cref="IObject.Disposed"/>
        /// </exception>
        /// <see cref="IManagedLibrary.DisplayName"/>
        /// <see cref="AmbiguousLibraryException.MatchingLibraries"/>
        /// <remarks>
        /// If a incompatible library is already installed and the given flag overwrite is false then
        /// the existing incompatible library is set to invalid.
        /// </remarks>
		public abstract IManagedLibrary InstallLibrary(string stPath, bool bOverwrite);

        /// <summary>
        /// Adds a <see cref="IManagedLibrary"/> into the repository and installs it.
        /// </summary>
        /// <param name="stPath">The path to the virtual library profile or to the physical library.</param>
        /// <param name="queryOverwriteCallback">
        /// Callback, usually implemented by a UI in order to ask user for approval if needed.
        /// <para>If null overwriting is prohibited.</para>
        /// </param>
        /// <returns>The newly added library</returns>
        /// <exception cref="System.IO.FileNotFoundException">Thrown when <paramref name="stPath"/> could not be found</exception>
        /// <exception cref="UnauthorizedAccessException">Application rights are insufficient for this operation (e.g. write access to global directory)</exception>
        /// <exception cref="InvalidManagedLibraryException">Thrown when the library to be installed has a name that must not be installed</exception>
        /// <exception cref="TamperedLibraryException">Thrown when the library to be installed has been tampered with</exception>
        /// <exception cref="LibraryVersionConflictException">
        /// Library of same display name is already installed and overwriting is prohibited or the callback returned false.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// This object or any of the aggregated objects have already been disposed. 
        /// See <see cref="IObject.Disposed"/>
        /// </exception>
        /// <see cref="IManagedLibrary.DisplayName"/>
        /// <see cref="AmbiguousLibraryException.MatchingLibraries"/>
        /// <remarks>
        /// If a incompatible library is already installed and the given flag overwrite is false then
        /// the existing incompatible library is set to invalid.
        /// </remarks>
		public abstract IManagedLibrary InstallLibrary(string stPath, QueryOverwriteDelegate queryOverwriteCallback);

        /// <summary>
        /// Removes the specified library from the repository by uninstalling it. 
        /// The library is set to invalid.
        /// </summary>
        /// <param name="library">The library to be removed</param>
		/// <exception cref="ArgumentNullException"><paramref name="library"/> is null.</exception>
		/// <exception cref="ManagedLibraryNotInstalledException"><paramref name="library"/> is not installed in this repository.</exception>
        /// <exception cref="UnauthorizedAccessException">Application rights are insufficient for this operation (e.g. write access to global directory)</exception>
		/// <exception cref="ObjectDisposedException">
        /// This object or any of the aggregated objects have already been disposed. 
        /// See <see cref="IObject.Disposed"/>
        /// </exception>
        /// <see cref="IManagedLibrary.Invalidated"/>
        public abstract void UninstallLibrary(IManagedLibrary library);

		/// <summary>
		/// Destroys the object and invalidates all its references
		/// </summary>
		public abstract void Destroy();

        /// <summary>Gets the file path of the library if it is installed in this repository.</summary>
        /// <param name="library">Library's file path to get</param>
        /// <returns>File path of the library or null if the library is not installed in this repository.</returns>
        public abstract string GetFilePath(IManagedLibrary library);
		#endregion Managed library management

        #region Checking access etc.

        /// <summary>Check whether the repository is functioning and probably can be accessed</summary>
        /// <param name="bThrowOnFailure">Whether an exception should be thrown in case the repository is inaccessible</param>
        /// <returns/>
        /// <exception cref="LibraryRepositoryCheckFailedException" />
        public abstract bool CheckAvailability(bool bThrowOnFailure);

        #endregion

        /// <summary>
        /// Creates the library profile stream.
        /// </summary>
        /// <returns>Stream containing the library profile</returns>
        public abstract Stream CreateLibraryProfileStream();
        /// <summary>
        /// Opens the library profile stream for reading.
        /// </summary>
        /// <returns>Stream containing the library profile</returns>
        public abstract Stream OpenLibraryProfileStream();
        /// <summary>
        /// Moves a library into the special quarantine folder.
        /// </summary>
        /// <param name="library">The library.</param>
        public abstract void MoveLibraryIntoQuarantine(IManagedLibrary library);

		#region Event handling
        /// <summary>
        /// Implementations handle an install that another instance has reported. They must not call
        /// OnInstalled from here, because that would send the event back to other instances and
        /// could bounce it between them.
        /// </summary>
        public abstract void HandleInstalled(ReliableRepositoryEventArgs e);
        /// <summary>
        /// This is the counterpart of HandleInstalled for removals reported by other instances. The
        /// same rule applies: do not re-raise the event across processes.
        /// </summary>
        public abstract void HandleUninstalled(ReliableRepositoryEventArgs e);

        /// <summary>Raise the <see cref="Installed"/> event</summary>
        protected virtual void OnInstalled(ManagedLibraryEventArgs e)
        {
            // The field stays null until the first handler is added, and Remove can set it back to
            // null. Without this check, raising with no subscribers would dereference null.
            if (_ehInstalled != null)
            {
                // Handlers receive the sender and args as an object array, the same pair an
                // ordinary event would pass. Because the targets are held through
                // WeakMulticastDelegate, an invocation only reaches subscribers that are still
                // alive.
                _ehInstalled.Invoke(new object[] { this, e });
            }

            // raise the external library-installed event
            String stPath = APEnvironment.ManagedLibraryMgr.GetFilePath(e.Library);
            // GetFilePath returns null when the library is not in a repository known to the
            // library manager. By the time of an uninstall that may well be the case, so the null
            // is mapped to an empty string before it is sent.
            if (stPath == null)
                stPath = String.Empty;
            // Other running instances get the path as an empty string, never null, when the
            // library has no file path. The listeners in this process have already run by this
            // point, so a throwing handler here stops the notification to other instances.
            InterprocessReliableRepositoryEvents.RaiseInstalled(stPath, e.Library.DisplayName);
        }

        /// <summary>
        /// Raise the <see cref="Uninstalled"/> event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnUninstalled(ManagedLibraryEventArgs e)
        {
            if (_ehUninstalled != null)
            {
                // This mirrors OnInstalled: local listeners are notified first, then other
                // instances. Keep both methods in the same order, so that listeners see install
                // and uninstall events in a consistent sequence.
                _ehUninstalled.Invoke(new object[] { this, e });
            }

            // raise the external library-uninstalled event
            String stPath = APEnvironment.ManagedLibraryMgr.GetFilePath(e.Library);
            // The path is looked up after the library has been uninstalled, so a null here is the
            // normal result and not an error.
            if (stPath == null)
                stPath = String.Empty;
            // The display name goes with the path because the library object itself cannot cross
            // the process boundary. The receiving instances identify the library by this pair.
            InterprocessReliableRepositoryEvents.RaiseUninstalled(stPath, e.Library.DisplayName);
        }
		
		/// <summary>Raised after installation of a library</summary>
		/// <see cref="OnInstalled"/>
		public event ManagedLibraryEventHandler Installed
		{
			// CombineUnique means a handler that is added twice is still called only once per
			// event. Subscribers are held weakly, so a listener that is garbage collected stops
			// receiving calls even if it never unsubscribes.
			add { _ehInstalled = WeakMulticastDelegate.CombineUnique(_ehInstalled, value); }
			// Removing a handler that was never added is expected to leave the list unchanged.
			// Removing the last handler may set the field back to null, which OnInstalled checks
			// for.
			remove { _ehInstalled = WeakMulticastDelegate.Remove(_ehInstalled, value); }
		}

		/// <summary>
		/// Raised after uninstalling a library.
		/// </summary>
		/// <see cref="OnUninstalled"/>
		public event ManagedLibraryEventHandler Uninstalled
		{
			// This has the same weak, unique subscription rules as Installed. A listener that must
			// keep receiving events has to be kept alive by its owner, because this list does not
			// hold it alive.
			add { _ehUninstalled = WeakMulticastDelegate.CombineUnique(_ehUninstalled, value); }
			// Unsubscribing is symmetric with add. Because subscription is unique, one call to
			// remove is enough to detach a handler.
			remove { _ehUninstalled = WeakMulticastDelegate.Remove(_ehUninstalled, value); }
		}

		#endregion Event handling

		#region Compound operation
		/// <summary>Indicates that a compound operation is started.</summary>
		public abstract void BeginCompoundOperation();
		/// <summary>Indicates end of compound operation.</summary>
		/// <see cref="BeginCompoundOperation"/>
		public abstract void EndCompoundOperation();
		/// <summary>Indicates whether this repository is within compound operation.</summary>
		public abstract bool IsInCompoundOperation { get; }
		#endregion Compound operation

		#region Quarantine
		/// <summary>
		/// Gets or sets a value indicating whether quarantine folder updating (Update library browser cache task) should be omitted while enqueuing tasks for further libraries.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if quarantine folder updating should be omitted; otherwise, <c>false</c>.
		/// </value>
		public abstract bool OmitUpdateLibraryBrowserCache { get; set; }
		#endregion Quarantine
	}
}
