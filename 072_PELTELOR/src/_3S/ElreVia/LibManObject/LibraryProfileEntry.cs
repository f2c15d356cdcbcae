/*
 * Holds one placeholder resolution as read from a profile: the placeholder name, the resolved
 * value, the compiler version range and the group. All values are fixed at construction.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class LibraryProfileEntry : ILibraryProfileEntry2
	{
		internal LibraryProfileEntry(string stPlaceholderName, string stResolution, CompilerVersionRange compilerVersionRange, string stGroupName)
		{
			_stPlaceholderName = stPlaceholderName;
			_stResolution = stResolution;
			_compilerVersionRange = compilerVersionRange;
			_stGroupName = stGroupName;
		}

		public string PlaceholderName
		{
			get { return _stPlaceholderName; }
		}

		public Version CompilerVersion
		{
			get {
				// Only the lower bound of the range is exposed here, and the value is null when
				// the entry was built without a range.
				if (_compilerVersionRange == null)
					return null;
				return _compilerVersionRange.FromVersion;
			}
		}

		public string Resolution
		{
			get { return _stResolution; }
		}

		public string GroupName
		{
			get { return _stGroupName; }
		}

		public ICompilerVersionRange CompilerVersionRange
		{
			get { return _compilerVersionRange; }
		}
		
		string _stPlaceholderName;
		string _stResolution;
		CompilerVersionRange _compilerVersionRange;
		string _stGroupName;
	}
}
