using PELTELOR.ElreVia.LibManObject;

#region namespace definitions

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Represents a callback invoked by the manager to see whether a library with a given name should 
	/// shown (false) or hidden (true).
	/// </summary>
	/// <param name="stDisplayName">The display name of the library in question.</param>
	/// <returns>True if the library should be hidden, false if the library should be shown.</returns>
	internal delegate bool LibraryBrowserBlacklistCallback(string stDisplayName);

	/// <summary>
	/// Represents a callback invoked by the manager to see whether a library with a given name should 
	/// shown (true) in the library browser.
	/// </summary>
	/// <param name="managedLibrary">The managed library in question.</param>
	/// <param name="managedLibraryManager">The managed library manager.</param>
	/// <param name="bExpertMode">The expert mode active state. True if the library browser is in expert model.</param>
	/// <returns>True if the library should be shown, false otherwise.</returns>
	internal delegate bool LibraryBrowserFilterCallback(IManagedLibrary managedLibrary, IManagedLibraryManager managedLibraryManager, bool bExpertMode);
}
#endregion
