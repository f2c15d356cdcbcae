using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// One pass of resolving the libraries of a library manager object: the file path of each
	/// library is looked up in its repository once per pass (keyed by display name).
	/// </summary>
	internal class LibraryResolutionContext : ILibraryResolutionContext
	{
		private readonly Dictionary<string, string> _paths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void PutPath(IManagedLibrary library, string stPath)
		{
			_paths[library.DisplayName] = stPath;
		}

		public bool GetPath(IManagedLibrary library, out string stPath)
		{
			return _paths.TryGetValue(library.DisplayName, out stPath);
		}
	}
}
