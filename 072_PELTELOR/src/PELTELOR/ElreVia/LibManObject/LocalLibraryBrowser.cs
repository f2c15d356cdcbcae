/*
 * Builds the library browser's view of a file-based repository by loading, for each library, a
 * browsercache XML file kept next to the library file, and optionally creating missing ones. The
 * constructor fills _libraries, which AddLibrary and RemoveLibrary later edit in place, matching
 * entries by display name. WriteCache and the writeImmediately flags copy the whole list into a
 * second browsercache file in the repository root. _libraries stays null when loading is aborted
 * or any library lacks browser data, and Libraries then returns null.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManObject
{
	class LocalLibraryBrowser : ILibraryBrowser
	{
		/// <summary>
		/// Supplies the root folder for the combined cache and the file path of each library.
		/// </summary>
		private AbstractFileBasedManagedLibraryRepository _repository;
		private LibraryBrowserLibrary[] _libraries;
		
		static readonly string CACHE_FILE = "browsercache";

		internal LocalLibraryBrowser(AbstractFileBasedManagedLibraryRepository repository, IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary)
		{
			if(repository == null) throw new ArgumentNullException("repository");

			_repository = repository;

			LList<LibraryBrowserLibrary> libraryBrowserLibraries = new LList<LibraryBrowserLibrary>();
			bool bShouldWriteNewLegacyCache = false;
			bool bReadNewestVersionsOnly = false;

			IManagedLibrary[] allLibraries = repository.GetAllLibraries();

			// Keeps one library per "Title (Company)" key, the one with the highest Version; for
			// example, Util 1.0 and Util 2.0 from one company reduce to 2.0 alone.
			if(newestVersionsOnly)
			{
				LDictionary<string, IManagedLibrary> chosenVersions = new LDictionary<string, IManagedLibrary>();

				foreach(IManagedLibrary libraryMan in allLibraries)
				{
					string stDisplayName = String.Format("{0} ({1})", libraryMan.Title, libraryMan.Company);
					IManagedLibrary libraryStored;
					chosenVersions.TryGetValue(stDisplayName, out libraryStored);
					if(libraryStored == null || libraryStored.Version < libraryMan.Version)
						chosenVersions[stDisplayName] = libraryMan;
				}
				
				// When any library was dropped the list is partial, and this flag stops the
				// constructor from overwriting the root cache with it.
				if(allLibraries.Length != chosenVersions.Count)
					bReadNewestVersionsOnly = true;

				allLibraries = new IManagedLibrary[chosenVersions.Count];
				chosenVersions.Values.CopyTo(allLibraries, 0);
			}

			if(completeIfNecessary && callback != null)
				callback.NextTask(Strings.GeneratingSearchIndex_Text, allLibraries.Length, Strings.GeneratingSearchIndex_Unit);

			foreach(IManagedLibrary library in allLibraries)
			{
				if(completeIfNecessary && callback != null)
				{
					callback.TaskProgress(library.DisplayName);
					// An abort discards everything gathered so far, so _libraries stays null
					// rather than partial.
					if(callback.Aborting)
					{
						libraryBrowserLibraries = null;
						break;
					}
				}
				
				LibraryBrowserLibrary libraryBrowserLibrary = GetLibrary(library);

				// A missing or unreadable per-library cache is rebuilt only when
				// completeIfNecessary is set, and rebuilding marks the root cache as needing a
				// rewrite.
				if(libraryBrowserLibrary == null && completeIfNecessary)
				{	
					libraryBrowserLibrary = CreateLibrary(library);
					bShouldWriteNewLegacyCache = true;
				}

				// One library without browser data makes the whole list null, not shorter.
				if(libraryBrowserLibrary == null)
				{
					libraryBrowserLibraries = null;
					break;
				}

				libraryBrowserLibraries.Add(libraryBrowserLibrary);
			}

			if(libraryBrowserLibraries != null)
			{
				_libraries = libraryBrowserLibraries.ToArray();
			}

			// WriteLegacyCache writes only if _libraries is not null and the root cache file
			// already exists.
			if(bShouldWriteNewLegacyCache && bReadNewestVersionsOnly == false)
			{
				LocalLibraryBrowser.WriteLegacyCache(Path.Combine(_repository.RootFolder, CACHE_FILE), _libraries);
			}
		}

		private LibraryBrowserLibrary GetLibrary(IManagedLibrary manlib)
		{
			string stPath = _repository.GetFilePath(manlib);

			if (stPath == null)	return null;
			
			// The per-library cache uses the same file name as the root cache but sits in the
			// directory of the library file.
			string stCacheFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(stPath), CACHE_FILE);

			// Any failure to open or parse the file returns null through the empty catch, the same
			// result as a missing file.
			if (AuthFile.Exists(stCacheFile))
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					using (AuthFileStream fileStream = AuthFile.OpenRead(stCacheFile))
					{
						doc.Load(fileStream);
					}

					return new LibraryBrowserLibrary(doc.DocumentElement);
				}
				catch {}
			}
			else
			{
				return null;
			}

			return null;
		}
		
		private LibraryBrowserLibrary CreateLibrary(IManagedLibrary manlib)
		{
			string stPath = _repository.GetFilePath(manlib);

			if (stPath == null)	return null;
			
			string stCacheFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(stPath), CACHE_FILE);

			// Builds the nodes from the library file itself; they are then written as the new
			// per-library cache before being returned.
			LibraryBrowserLibrary library = new LibraryBrowserLibrary(manlib, stPath);

			// The per-library cache file sits next to the library file. Create truncates it, so a
			// shorter new file leaves no old trailing bytes behind.
			XmlTextWriter writer = new XmlTextWriter(AuthFile.Create(stCacheFile), System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			library.Save(writer);
			writer.WriteEndDocument();
			writer.Close();

			return library;
		}

		#region ILibraryBrowser Members

		public ILibraryBrowserLibrary[] Libraries
		{
			get
			{
				return _libraries;
			}
		}

		#endregion
		internal void AddLibrary(IManagedLibrary library, string stPath, bool writeImmediately)
		{
			if (library == null) throw new ArgumentNullException("library");

			// With no list loaded, only the per-library cache file is refreshed; _libraries stays
			// null and no root cache is written.
			if (_libraries == null)
			{
				CreateLibrary(library);
			}
			else
			{
				bool found = false;
				// Entries are matched by Name against the library's DisplayName, so a library with
				// the same display name replaces the old entry at its index.
				for (int i = 0; i < _libraries.Length; i++)
					if (_libraries[i].Name == library.DisplayName)
					{
						_libraries[i] = CreateLibrary(library);
						found = true;
						break;
					}

				if(found == false)
				{
					// Appends at the end: a list of 3 grows to 4 and the new entry takes index 3.
					Array.Resize(ref _libraries, _libraries.Length + 1);
					_libraries[_libraries.Length - 1] = CreateLibrary(library);
				}

				if(writeImmediately)
				{
					LocalLibraryBrowser.WriteLegacyCache(Path.Combine(_repository.RootFolder, CACHE_FILE), _libraries);
				}
			}
		}

		internal void RemoveLibrary(IManagedLibrary library, bool writeImmediately)
		{
			if (library == null) throw new ArgumentNullException("library");

			if (_libraries == null) return;

			// Only the first entry whose Name equals DisplayName is removed.
			int removeIndex = -1;
			for (int i = 0; i < _libraries.Length; i++)
				if (_libraries[i].Name == library.DisplayName)
				{
					removeIndex = i;
					break;
				}

			if (removeIndex >= 0)
			{
				// Shifts later entries down one place before shrinking: removing index 1 from A,
				// B, C gives A, C, C, and Resize then cuts it to A, C.
				for (int i = removeIndex + 1; i < _libraries.Length; i++)
					_libraries[i - 1] = _libraries[i];
				Array.Resize(ref _libraries, _libraries.Length - 1);
			}

			// The root cache is rewritten even when no entry matched.
			if(writeImmediately)
			{
				LocalLibraryBrowser.WriteLegacyCache(Path.Combine(_repository.RootFolder, CACHE_FILE), _libraries);
			}
		}

		/// <summary>
		/// Does nothing when _libraries is null or the root cache file does not exist, because
		/// WriteLegacyCache checks both.
		/// </summary>
		internal void WriteCache()
		{
			LocalLibraryBrowser.WriteLegacyCache(Path.Combine(_repository.RootFolder, CACHE_FILE), _libraries);
		}

		private static void WriteLegacyCache(string stFile, ILibraryBrowserLibrary[] libraries)
		{
			if (libraries == null)
				return;

			// Only an existing root cache file is refreshed; this method never creates one.
			if (AuthFile.Exists(stFile) == false)
				return;

			Debug.Assert(stFile != null);
			Debug.Assert(libraries != null);

			XmlTextWriter writer = new XmlTextWriter(AuthFile.Create(stFile), Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			// Writes a LibraryBrowser root holding one Library element per entry, with no XML
			// declaration, unlike the per-library files.
			writer.WriteStartElement("LibraryBrowser");
			// Each entry must be a LibraryBrowserLibrary, since the cast below throws
			// InvalidCastException otherwise.
			foreach(ILibraryBrowserLibrary library in libraries)
			{
				((LibraryBrowserLibrary) library).Save(writer);
			}
			writer.WriteEndElement();
			writer.Close();
		}
	}
}
