/*
 * Checks a file-system repository folder for missing, duplicated and unneeded files, either for
 * one profile or for the legacy layout, and adds readable messages to the caller's list instead of
 * throwing. CheckConsistency may skip the run through an OEM customization flag. Otherwise it
 * checks the root folder's own files first, then every subfolder as an element folder. For the
 * root files, the format version read from "formatinfo" picks one nested checker; its lists of
 * required, allowed-when-empty and always-allowed names drive the check, while the outer class
 * runs each single-file test and formats the message. Reading the version also overwrites the
 * additional-files flag, so the root-file pass must run before the element-folder pass that reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.VisualElemRepository
{
	internal class FileSystemRepositoryProfileConsistencyChecker
	{
		/// <summary>
		/// Profile mode: the legacy flag stays false, so the format version in the root folder
		/// chooses the checker.
		/// </summary>
		public FileSystemRepositoryProfileConsistencyChecker(string stReposName, 
			string stProfileName, bool bAllowAdditionalFiles, bool mentionUnknownNewVersions)
		{
			_stReposName = stReposName;
			_stProfileName = stProfileName;
			_bAllowAdditionalFiles = bAllowAdditionalFiles;
			_mentionUnknownNewVersions = mentionUnknownNewVersions;
		}
		/// <summary>
		/// Legacy mode: no profile name is set, and OmitCheck uses "&lt;LEGACY&gt;" in its key
		/// instead.
		/// </summary>
		public FileSystemRepositoryProfileConsistencyChecker(string stReposName, 
			bool bLegacyOnly, bool bAllowMissingLegacyFiles, bool mentionUnknownNewVersions)
		{
			_stReposName = stReposName;
			_bLegacyOnly = bLegacyOnly;
			_bAllowMissingLegacyFiles = bAllowMissingLegacyFiles;
			_mentionUnknownNewVersions = mentionUnknownNewVersions;
		}
		/// <summary>
		/// Passing checkAlways as true bypasses the OEM omit setting; any problems found are only
		/// added to lstMessages.
		/// </summary>
		public void CheckConsistency(string stRootFolder, List<string> lstMessages, bool checkAlways)
		{
			Debug.Assert(stRootFolder != null);
			Debug.Assert(lstMessages != null);
			if(!checkAlways && OmitCheck(stRootFolder))
				return;
			Debug.Assert(Directory.Exists(stRootFolder));
			DoRootFolder_CheckConsisteny(stRootFolder, lstMessages);
		}
		/// <summary>
		/// Returns true only when the OEM customization holds the key and its boolean value is
		/// true; if the key is absent, the check runs. Example key for repository R in legacy mode:
		/// "ConsistencyCheckOmit|R|&lt;LEGACY&gt;|C:\root".
		/// </summary>
		private bool OmitCheck(string rootFolder)
		{
			string profileName = _bLegacyOnly ? "<LEGACY>" : _stProfileName;
			string key = string.Format("ConsistencyCheckOmit|{0}|{1}|{2}", _stReposName, profileName, rootFolder);
			if(!((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("VisualElemRepository", key))
				return false;
			return ((IEngine3)APEnvironment.Engine).OEMCustomization.GetBoolValue("VisualElemRepository", key);
		}
		private void DoRootFolder_CheckConsisteny(string stFolder, List<string> lstMessages)
		{
			Debug.Assert(Directory.Exists(stFolder));
			DirectoryInfo diRootFolder = new DirectoryInfo(stFolder);
			// if the legacy version contains no installed elements in the unsupported case: then do not complain about 
			// missing element files, since the current repository has no such elements yet
			bool bAllowNoInstalledElements = false;
			// Any subdirectory counts as an installed element here. A profile root with no
			// subfolders therefore lets the version checker accept the missing files it lists for
			// empty profiles; in legacy mode this flag stays false.
			if(!_bLegacyOnly && diRootFolder.GetDirectories().Length <= 0)
				bAllowNoInstalledElements = true;
			
			// Root files must be checked first, because that step may rewrite
			// _bAllowAdditionalFiles from the format version and the element-folder step then
			// reads the new value.
			DoRootFolderFiles_CheckConsistency(diRootFolder, lstMessages, bAllowNoInstalledElements);
			DoRootFolderFolders_CheckConsistency(diRootFolder, lstMessages);
		}
		private void DoRootFolderFiles_CheckConsistency(DirectoryInfo diRootFolder, 
			List<string> lstMessages, bool bAllowNoInstalledElements)
		{
			try
			{
				string stFormatInfoFileName = "formatinfo";
				bool bFileExists = AuthFile.Exists(Path.Combine(diRootFolder.FullName, stFormatInfoFileName));
				RootFolderFileConsistencyChecker rootFolderChecker = null;
				VersionInfo vi = null;
				// Without formatinfo, vi stays null; in profile mode GetRootfolderChecker then
				// reports formatinfo as missing and returns null.
				if(bFileExists)
				{
					// read version info of repository
					vi = new VersionInfo(Path.Combine(diRootFolder.FullName, stFormatInfoFileName), 
						FileSystemRepositorySourceWrapper.ENCODING);
					// Versions above 3 are unknown: the root check stops here with an optional
					// message, though the caller still runs the element-folder check. For other
					// versions the result replaces the constructor value: 3.3 gives false and 3.4
					// true, any 2.x gives true, and major below 2 gives true only for minor above
					// 1 (1.2 yes, 1.1 no).
					if(vi.MajorVersion > 3)
					{
						if(_mentionUnknownNewVersions)
							lstMessages.Add(string.Format(Strings.Consistency_IncompatibleProfile, 
								_stProfileName, _stReposName));
						return;
					}
					else if(vi.MajorVersion == 3)
						_bAllowAdditionalFiles = vi.MinorVersion > 3;
					else if(vi.MajorVersion == 2)
						_bAllowAdditionalFiles = true;
					else
						_bAllowAdditionalFiles = vi.MinorVersion > 1;
				}
				// In legacy mode the legacy checker is chosen whether or not a version was read.
				rootFolderChecker = GetRootfolderChecker(vi, diRootFolder, lstMessages, bAllowNoInstalledElements);
				if(rootFolderChecker != null)
				{
					rootFolderChecker.CheckForFiles();
					// CheckForFiles only collects the unneeded root files; they are reported here,
					// and only when the version does not tolerate extras.
					if(!_bAllowAdditionalFiles)
						foreach(string stFile in rootFolderChecker.NotNecessaryFiles)
							lstMessages.Add(string.Format(Strings.Consistency_NotNeededFile, 
								stFile, _stReposName, _stProfileName));
				}
			}
			catch(Exception e)
			{
				// Any failure, such as int.Parse on a non-numeric formatinfo or an I/O error,
				// becomes one message and ends the root-file check; the element-folder check still
				// runs afterwards.
				lstMessages.Add("Exception during ConsistencyCheck: " + e.Message);
			}
		}
		private void DoRootFolderFolders_CheckConsistency(DirectoryInfo diRootFolder, List<string> lstMessages)
		{
			// In legacy mode, subfolders named exactly "profiles" and "extensions" (case-sensitive
			// comparison) are not treated as element folders; in profile mode every subfolder is
			// checked.
			foreach(DirectoryInfo diFolder in diRootFolder.GetDirectories())
				if(!_bLegacyOnly || !(diFolder.Name == "profiles"))
					if(!_bLegacyOnly || !(diFolder.Name == "extensions"))
						DoElementFolder_CheckConsistency(diFolder, lstMessages);
		}
		private void DoElementFolder_CheckConsistency(DirectoryInfo diFolder, List<string> lstMessages)
		{
			// Each element folder needs exactly one "description", one "smallicon0.bmp" and one
			// "largeicon0.bmp". The icon messages are prefixed with the folder name; the
			// description message is not.
			CheckForFile(diFolder, "description", lstMessages, false);
			string stSmallIcon = Path.ChangeExtension(string.Format(
				"{0}{1}", "smallicon", 0), "bmp");
			CheckForFile(diFolder, stSmallIcon, lstMessages, diFolder.Name, false);
			string stLargeIcon = Path.ChangeExtension(string.Format(
				"{0}{1}", "largeicon", 0), "bmp");
			CheckForFile(diFolder, stLargeIcon, lstMessages, diFolder.Name, false);
			// other files should not be in element folders:
			if(!_bAllowAdditionalFiles)
			{
				// Any file other than the description and names matching the numbered icon
				// patterns (compared case-insensitively) is reported as not needed; for example,
				// "readme.txt" in folder X is reported as "X\readme.txt".
				FileInfo[] afiFiles = diFolder.GetFiles();
				Regex rxSmallIcon = new Regex(string.Format(@"^{0}\d+.{1}", "smallicon",  
					"bmp"),  RegexOptions.IgnoreCase);
				Regex rxLargeIcon = new Regex(string.Format(@"^{0}\d+.{1}", "largeicon",  
					"bmp"), RegexOptions.IgnoreCase);
				foreach(FileInfo fi in afiFiles)
					if(string.Compare("description", fi.Name, StringComparison.OrdinalIgnoreCase) != 0)
						if(!rxSmallIcon.IsMatch(fi.Name))
							if(!rxLargeIcon.IsMatch(fi.Name))
								lstMessages.Add(string.Format(Strings.Consistency_NotNeededFile, 
									Path.Combine(diFolder.Name, fi.Name), _stReposName, _stProfileName));
			}
		}
		/// <summary>
		/// Shorthand without a folder prefix, so the message names just stFile.
		/// </summary>
		private void CheckForFile(DirectoryInfo diFolder, string stFile, List<string> lstMessages, bool bAllowMissing)
		{
			CheckForFile(diFolder, stFile, lstMessages, "", bAllowMissing);
		}
		/// <summary>
		/// stFile is passed to GetFiles as a search pattern. Zero matches means missing and more
		/// than one means several matching files; each of these adds one message, and exactly one
		/// match adds none.
		/// </summary>
		private void CheckForFile(DirectoryInfo diFolder, string stFile, List<string> lstMessages, 
			string stFolderPrefix, bool bAllowMissing)
		{
			// The prefix only affects the message text, not the lookup.
			string stFileName = (stFolderPrefix == null || stFolderPrefix.Length == 0) ? stFile : Path.Combine(stFolderPrefix, stFile);
				
			FileInfo[] Files = diFolder.GetFiles(stFile);
			if(Files.Length == 0)
			{
				if(!bAllowMissing)
					lstMessages.Add(string.Format(Strings.Consistency_FileMissing, stFileName, _stReposName, _stProfileName));
			}
			else if(Files.Length > 1)
				lstMessages.Add(string.Format(Strings.Consistency_MultipleFiles, stFileName, _stReposName, _stProfileName));
		}
		/// <summary>
		/// Maps the format version to a checker: 3.x to Version33; 2.3 to Version23; 2.2 to
		/// Version22; other 2.x to Version20; and for major below 2, minor 0 to Version10 and minor
		/// 1 or more to Version11. For example, "2.4" gives Version20. A null vi or a negative
		/// minor falls through to the formatinfo check and returns null, so no root files are
		/// checked.
		/// </summary>
		private RootFolderFileConsistencyChecker GetRootfolderChecker(VersionInfo vi, 
			DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems)
		{
			// Legacy mode ignores the version entirely.
			if(_bLegacyOnly)
				return new LegacyOnlyRootFolderFileConsistencyChecker(this, diRootFolder, 
					lstMessages, _bAllowAdditionalFiles, bAllowNoInstalledElems, _bAllowMissingLegacyFiles);
			if(vi != null)
			{
				if(vi.MajorVersion == 3)
					return new ProfileRootFolder_Version33_ConsistencyChecker(this, diRootFolder, lstMessages, 
						bAllowNoInstalledElems, _bAllowAdditionalFiles);
				else if(vi.MajorVersion == 2)
				{
					if(vi.MinorVersion == 3)
						return new ProfileRootFolder_Version23_ConsistencyChecker(this, diRootFolder, lstMessages,
							bAllowNoInstalledElems, bAllowNoInstalledElems);
					else if(vi.MinorVersion == 2)
						return new ProfileRootFolder_Version22_ConsistencyChecker(this, diRootFolder, lstMessages, 
							bAllowNoInstalledElems, _bAllowAdditionalFiles);
					else
						return new ProfileRootFolder_Version20_ConsistencyChecker(this, diRootFolder, lstMessages, 
							bAllowNoInstalledElems, _bAllowAdditionalFiles);
				}
				else
				{
					if(vi.MinorVersion == 0)
						return new ProfileRootFolder_Version10_ConsistencyChecker(this, diRootFolder, 
							lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);
					else if(vi.MinorVersion >= 1)
						return new ProfileRootFolder_Version11_ConsistencyChecker(this, diRootFolder, 
							lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);
				}
			}
			CheckForFile(diRootFolder, "formatinfo", lstMessages, false);
			return null;
		}

		private string _stReposName;
		/// <summary>
		/// Set only by the profile constructor; used in message text.
		/// </summary>
		private string _stProfileName;
		/// <summary>
		/// Starts from the profile constructor's argument, but DoRootFolderFiles_CheckConsistency
		/// overwrites it whenever it reads a formatinfo of version 3 or lower.
		/// </summary>
		private bool _bAllowAdditionalFiles;
		/// <summary>
		/// Set only by the legacy constructor; when true, the legacy root file list is used and the
		/// "profiles" and "extensions" subfolders are skipped.
		/// </summary>
		private bool _bLegacyOnly;
		private bool _bAllowMissingLegacyFiles;
		private bool _mentionUnknownNewVersions;

		/// <summary>
		/// Base of the per-version root checkers: subclasses supply the required names and optional
		/// exemptions, and CheckForFiles runs the required-file test and then collects every other
		/// root file as not needed.
		/// </summary>
		private abstract class RootFolderFileConsistencyChecker
		{
			protected RootFolderFileConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent,
				DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles)
			{
				Debug.Assert(parent != null);
				Debug.Assert(diRootFolder != null);
				Debug.Assert(lstMessages != null);
				_parent = parent;
				_diRootFolder = diRootFolder;
				_lstMessages = lstMessages;
				_bAllowNoInstalledElems = bAllowNoInstalledElems;
				_bAllowAdditionalFiles = bAllowAdditionalFiles;
			}
			/// <summary>
			/// The hook AfterCheckForNecessaryFiles runs before the extra-file pass, so it sees
			/// only the messages left after the required-file test.
			/// </summary>
			public void CheckForFiles()
			{
				CheckForNecessaryFiles();
				CheckForAdditionalFiles();
			}
			private void CheckForAdditionalFiles()
			{
				// Only files directly in the root are considered; subfolders are handled by the
				// outer element-folder check. A file is exempt if its name matches a required or
				// always-allowed name, ignoring case.
				foreach(FileInfo fi in _diRootFolder.GetFiles())
				{
					bool bNecessary = false;
					foreach(string necessaryFile in NecessaryFileNames)
						if(necessaryFile.Equals(fi.Name, StringComparison.OrdinalIgnoreCase))
						{
							bNecessary = true;
							break;
						}
					if(!bNecessary)
						foreach(string alwaysAllowedFile in AlwaysAllowedFileNames)
							if(alwaysAllowedFile.Equals(fi.Name, StringComparison.OrdinalIgnoreCase))
							{
								bNecessary = true;
								break;
							}
					if(!bNecessary)
						_lstNotNecessaryFiles.Add(fi.Name);
				}
			}
			private void CheckForNecessaryFiles()
			{
				foreach(string stFile in NecessaryFileNames)
				{
					// A required file may be absent only when the root has no element folders and
					// the name is on the version's empty-profile list. For example, Version20 then
					// tolerates a missing "inputs", but never a missing "timestamp".
					bool bAllowsMissingFiles = _bAllowNoInstalledElems && 
						Array.Find(AllowedMissingFilePathsWhenEmpty, stAllowed => stAllowed.Equals(stFile, StringComparison.OrdinalIgnoreCase)) != null;
					_parent.CheckForFile(_diRootFolder, stFile, _lstMessages, bAllowsMissingFiles);
				}
				AfterCheckForNecessaryFiles();
			}
			/// <summary>
			/// Returns a new array, filled only after CheckForFiles has run.
			/// </summary>
			public string[] NotNecessaryFiles
			{
				get {
					return _lstNotNecessaryFiles.ToArray();
				}
			}
			protected virtual void AfterCheckForNecessaryFiles() { }
			protected abstract string[] NecessaryFileNames{ get; }
			/// <summary>The files in this list will be alloewd to be missing when the profile is empty (means with no installed elements).</summary>
			protected virtual string[] AllowedMissingFilePathsWhenEmpty{ get { return new string[]{}; } }
			protected virtual string[] AlwaysAllowedFileNames
			{
				// These names are exempt from the not-needed report in every version, including
				// legacy, where "formatinfo" is not a required name.
				get	{ return new string[]{"Thumbs.db", "formatinfo"}; }
			}

			private List<string> _lstNotNecessaryFiles = new List<string>();
			private DirectoryInfo _diRootFolder;
			private bool _bAllowNoInstalledElems;
			private bool _bAllowAdditionalFiles;
			protected List<string> _lstMessages;
			protected FileSystemRepositoryProfileConsistencyChecker _parent;

		}	// RootFolderFileConsistencyChecker

		/// <summary>
		/// Checks the four legacy root files; the empty-profile exemption never applies, because
		/// the outer class only grants it outside legacy mode.
		/// </summary>
		private class LegacyOnlyRootFolderFileConsistencyChecker : RootFolderFileConsistencyChecker
		{
			public LegacyOnlyRootFolderFileConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, 
				DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles, 
				bool bAllowMissingLegacyFiles) : base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
				_bAllowMissingLegacyFiles = bAllowMissingLegacyFiles;
			}
			protected override void AfterCheckForNecessaryFiles()
			{
				base.AfterCheckForNecessaryFiles();
				// When missing legacy files are allowed and the message count equals the four
				// required names, as when all four are reported missing, the whole shared list is
				// cleared. That also removes any messages the caller had already put in the list.
				if(_bAllowMissingLegacyFiles && _lstMessages.Count == NecessaryFileNames.Length)
					_lstMessages.Clear();
			}
			protected override string[] NecessaryFileNames
			{
				get {
					return new string[]{"inputs", 
						"repositoryinfo", "compileinfo", string.Format("{0}.app", Utilities.RepositoryApplicationName(_parent._stReposName))}; }
			}
			private bool _bAllowMissingLegacyFiles;
		}	// LegacyOnlyRootFolderFileConsistencyChecker
		/// <summary>
		/// Version 1.0 layout with seven fixed required names; subclasses extend both lists through
		/// the Additionally... properties.
		/// </summary>
		private class ProfileRootFolder_Version10_ConsistencyChecker : RootFolderFileConsistencyChecker
		{
			public ProfileRootFolder_Version10_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, 
				DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles)
				: base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			protected override string[] NecessaryFileNames
			{
				get
				{
					string[] _astFixedNecessaryFiles = new string[]{"inputs", 
						"repositoryinfo", "compileinfo", "formatinfo",
						"profileinfo",
						"timestamp",
						string.Format("{0}.app", Utilities.RepositoryApplicationName(_parent._stReposName))};
					List<string> lstNecessaryFiles = new List<string>();
					lstNecessaryFiles.AddRange(_astFixedNecessaryFiles);
					lstNecessaryFiles.AddRange(AdditionallyNecessaryFiles);
					return lstNecessaryFiles.ToArray();
				}
			}
			protected override string[] AllowedMissingFilePathsWhenEmpty
			{
				get
				{
					// Only these four names, plus any additions, may be missing in an empty
					// profile; formatinfo, profileinfo and timestamp are required in every case.
					string[] _astFixedAllowedFiles = new string[]{"inputs", 
						"repositoryinfo", "compileinfo",
						string.Format("{0}.app", Utilities.RepositoryApplicationName(_parent._stReposName))};
					List<string> lstAllowedFiles = new List<string>();
					lstAllowedFiles.AddRange(_astFixedAllowedFiles);
					lstAllowedFiles.AddRange(AdditionallyAllowedFilesIfEmpty);
					return lstAllowedFiles.ToArray();
				}
			}
			protected virtual string[] AdditionallyNecessaryFiles
			{
				get { return new string[]{}; }
			}
			protected virtual string[] AdditionallyAllowedFilesIfEmpty
			{
				get { return new string[]{}; }
			}
		}
		/// <summary>
		/// Version 1.1 and later 1.x: adds VisualElements.dll and .jar as required names but not to
		/// the empty-profile list, so they are required even in an empty profile.
		/// </summary>
		private class ProfileRootFolder_Version11_ConsistencyChecker : ProfileRootFolder_Version10_ConsistencyChecker
		{
			public ProfileRootFolder_Version11_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, 
				DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) 
				: base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			protected override string[] AdditionallyNecessaryFiles
			{
				get { return new string[]{"VisualElements.dll", "VisualElements.jar"}; }
			}
		}
		/// <summary>
		/// Version 2.0 layout: drops compileinfo and the .app file from the 1.x list, and lets the
		/// dll and jar be missing in an empty profile.
		/// </summary>
		private class ProfileRootFolder_Version20_ConsistencyChecker : RootFolderFileConsistencyChecker
		{
			public ProfileRootFolder_Version20_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, 
				DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) 
				: base(parent, diRootFolder, lstMessages,  bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			protected override string[] AllowedMissingFilePathsWhenEmpty
			{
				get { return new string[]{"inputs", 
						"repositoryinfo", "VisualElements.dll", "VisualElements.jar"}; }
			}
			protected override string[] NecessaryFileNames
			{
				get {
					return new string[]{"inputs",
						"repositoryinfo", "formatinfo",
						"profileinfo",
						"timestamp",
						"VisualElements.dll",
						"VisualElements.jar"};
				}
			}
		}
		/// <summary>
		/// Adds "interfaceversioninfo" to the 2.0 lists, both as required and as tolerable when the
		/// profile is empty.
		/// </summary>
		private class ProfileRootFolder_Version22_ConsistencyChecker : RootFolderFileConsistencyChecker
		{
			public ProfileRootFolder_Version22_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent,  
				DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles)
				: base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			protected override string[] AllowedMissingFilePathsWhenEmpty
			{
				get
				{
					return new string[]{"inputs", 
						"interfaceversioninfo", "repositoryinfo",
						"VisualElements.dll",
						"VisualElements.jar"};
				}
			}
			protected override string[] NecessaryFileNames
			{
				get
				{
					return new string[]{"inputs", 
						"repositoryinfo", "formatinfo",
						"interfaceversioninfo",
				        "profileinfo",
				        "timestamp",
						"VisualElements.dll",
						"VisualElements.jar"};
				}
			}
		}	// ProfileRootFolder_Version22_ConsistencyChecker
		/// <summary>
		/// Adds "translatedtexts" to both 2.2 lists.
		/// </summary>
		private class ProfileRootFolder_Version23_ConsistencyChecker : ProfileRootFolder_Version22_ConsistencyChecker
		{
			public ProfileRootFolder_Version23_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent,  
			                                                      DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles)
				: base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			protected override string[] AllowedMissingFilePathsWhenEmpty
			{
				get
				{
					List<string> lst = new List<string>();
					lst.AddRange(base.AllowedMissingFilePathsWhenEmpty);
					lst.Add("translatedtexts");
					return lst.ToArray();
				}
			}
			protected override string[] NecessaryFileNames
			{
				get
				{
					List<string> lst = new List<string>();
					lst.AddRange(base.NecessaryFileNames);
					lst.Add("translatedtexts");
					return lst.ToArray();
				}
			}
		}	// ProfileRootFolder_Version23_ConsistencyChecker
		
		/// <summary>
		/// Version 3.x uses the 2.3 lists but drops "VisualElements.jar" from the required names.
		/// So when extras are disallowed (3.3 and below), a jar file in the root is reported as not
		/// needed. The empty-profile list keeps the jar, which has no effect because it is no
		/// longer required.
		/// </summary>
		private class ProfileRootFolder_Version33_ConsistencyChecker : ProfileRootFolder_Version23_ConsistencyChecker
		{
			public ProfileRootFolder_Version33_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, 
			                                                      DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles)
				: base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			protected override string[] NecessaryFileNames
			{
				get
				{
					List<string> lst = new List<string>(base.NecessaryFileNames);
					lst.Remove("VisualElements.jar");
					return lst.ToArray();
				}
			}
		}	// ProfileRootFolder_Version33_ConsistencyChecker
	}	// FileSystemRepositoryProfileConsistencyChecker
}
