/*
 * Holds a set of library display names that are compared ordinally and without regard to case, so
 * "Lib" and "LIB" are one entry. Adding a name that is already present, or removing one that is
 * absent, changes nothing.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class LibraryProfileBlacklist : ILibraryProfileBlacklist
	{
		public string[] GetEntries()
		{
			// The array is a snapshot in the set's enumeration order, and later changes to the set
			// do not affect it.
			string[] entries = new string[_set.Count];
			int i = 0;
			foreach (var entry in _set)
				entries[i++] = entry;

			return entries;
		}

		public bool Contains(string displayName)
		{
			return _set.Contains(displayName);
		}

		public void Add(string displayName)
		{
			_set.Add(displayName);
		}

		public void Remove(string displayName)
		{
			_set.Remove(displayName);
		}

		HashSet<string> _set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
	}
}
