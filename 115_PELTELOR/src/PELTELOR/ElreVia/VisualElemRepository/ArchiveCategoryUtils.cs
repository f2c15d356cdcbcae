/*
 * Moves visualization repository profiles, extensions and whole repositories into and out of
 * project archives. On export a category's GetArchiveItemIds turns the primary project's active
 * profile or extensions into ArchiveId strings, and SaveArchiveItem decodes such an id, finds the
 * source by name and writes the zipped folder from ArchiveCategoryUtils into the archive stream.
 * On import ExtractArchiveItem hands the stream to an ExtractionHelpBase subclass, which unzips
 * into a temporary folder, skips identical content, prompts before replacing, copies, checks
 * consistency and then loads and commits. The obsolete category restores whole repositories from a
 * four-part id and reorders the sources once FinishArchiveItems is called. Every stream copy in
 * the utility class goes through one shared static buffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Utility class for extracting and creating zipper archives containing repository profiles.
	/// Is used by the ProjectArchive functionality.
	/// </summary>
	internal static class ArchiveCategoryUtils
	{
		/// <summary>
		/// Returns repository source with given repository display name.
		/// </summary>
		/// <param name="stReposName">The name of the repository.</param>
		/// <returns>The repository with given name or null if non-existing.</returns>
		public static IRepositorySource GetSourceByName(string stReposName)
		{
			// A null name throws; otherwise the first source whose Name equals the argument under
			// ordinal, case-sensitive string equality is returned, so with duplicate names the one
			// earlier in Sources wins.
			if (stReposName == null)
			{
				throw new ArgumentNullException("stReposName");
			}

			foreach (IRepositorySource src in APEnvironment.VisualElementRepository.Sources)
			{
				if (src.Name == stReposName)
				{
					return src;
				}
			}

			// No match gives null, which callers such as Extract and the obsolete
			// ExtractArchiveItem treat as "this repository is not present locally".
			return null;
		}

		/// <summary>
		/// Returns the System repository.
		/// </summary>
		/// <returns>The repository or null if no available.</returns>
		public static IRepositorySource GetSystemRepository()
		{
			// Picks the first source flagged Internal, and later internal sources are never
			// returned; Extract uses this as its fallback when the archive names a repository that
			// does not exist here.
			foreach (IRepositorySource src in APEnvironment.VisualElementRepository.Sources)
			{
				if (src.Internal)
				{
					return src;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns profile with name <paramref name="stProfileName"/> in given repository source <paramref name="src"/> or null if no such profile exists.
		/// </summary>
		/// <param name="src">The repository source.</param>
		/// <param name="stProfileName">The profile name.</param>
		/// <returns>The profile or null if non-existing.</returns>
		public static IRepositoryProfile FindProfileByName(RepositorySource src, string stProfileName)
		{
			if (src == null)
			{
				throw new ArgumentNullException("src");
			}

			if (stProfileName == null)
			{
				throw new ArgumentNullException("stProfileName");
			}
			// Both arguments are checked before the lookup, so a null never reaches the source's
			// own FindProfileByName.
			return src.FindProfileByName(stProfileName);
		}


        /// <summary>
        /// Returns profile with name <paramref name="stExtensionName"/> in given repository source <paramref name="src"/> or null if no such profile exists.
        /// </summary>
        /// <param name="src">The repository source.</param>
        /// <param name="stExtensionName">The extension name.</param>
        /// <returns>The extension or null if non-existing.</returns>
        public static IRepositoryProfile FindExtensionByName(IRepositorySource2 src, string stExtensionName)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }

            if (stExtensionName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }

            // Only sources that also implement IRepositorySource3 expose AvailableExtensions, so
            // any other source is rejected with an exception before the search starts.
            if (!(src is IRepositorySource3))
            {
                throw new ArgumentNullException("src");
            }

            // Linear scan in which entries whose Profile is not an IVisualizationExtension are
            // skipped; the display name comparison ignores case, so "Foo, 1.0 (Bar)" matches "foo,
            // 1.0 (bar)", and the first match is returned.
            foreach (IRepositoryProfile prof in ((IRepositorySource3)src).AvailableExtensions)
            {
                if (prof.Profile is IVisualizationExtension &&
                    ((IVisualizationExtension)prof.Profile).DisplayName.Equals(stExtensionName, StringComparison.OrdinalIgnoreCase))
                {
                    return prof;
                }
            }

            return null;
        }

        /// <summary>
		/// Creates a zip archive containig the complete folder structure of the given repository folder,
		/// the <paramref name="stRootPath"/> is not part of the return archive.
		/// </summary>
		/// <param name="stRootPath">The root path of the repository folder structure.</param>
		/// <returns>A byte array containing the zipped content of the folder</returns>
		public static byte[] CreateZippedFolderStructure(string stRootPath)
		{
			if (stRootPath == null)
			{
				throw new ArgumentNullException("stRootPath");
			}

			// Every file in every subfolder is collected; empty directories yield no file and
			// therefore no entry, so they are not restored on extraction.
			string[] files = Directory.GetFiles(stRootPath, "*.*", SearchOption.AllDirectories);

		    // Both streams are declared outside the try so the finally block can close the zip
		    // stream and the memory stream stays reachable afterwards to read the bytes.
		    ZipOutputStream s = null;
            ChunkedMemoryStream ms = null;

			try
			{
				// A single Crc32 instance serves all files; the Reset before each Update keeps one
				// file's checksum from mixing into the next.
				Crc32 crc32 = new Crc32();
				ms = new ChunkedMemoryStream();
                s = new ZipOutputStream(ms);

                s.SetLevel(0); // Compression only does small files, but adds big overhead, => we don't compress at all.
				// Each file opens and closes its own stream in the inner try/finally, so an
				// exception on one file leaves no handle open.
				foreach (string t in files)
				{

                    AuthFileStream fs = null;
                    // The entry name is the path relative to the root: root "C:\r" and file
                    // "C:\r\a\b.txt" give "a\b.txt"; the Length + 1 assumes the root is passed
                    // without a trailing separator.
                    try
                    {
                        // remove temp path to new the relative filename in zip
                        string relFilename = t.Remove(0, stRootPath.Length + 1);

                        fs = AuthFile.OpenRead(t);
                        // The whole file is buffered because its size and CRC must be on the entry
                        // before PutNextEntry writes the header.
                        byte[] buffer = new byte[fs.Length];

                        // file into buffer
                        fs.Read(buffer, 0, buffer.Length);

                        ZipEntry entry = new ZipEntry(relFilename);
                        // The archive entry keeps the source file's last write time.
                        entry.DateTime = File.GetLastWriteTime(t);

                        // set Size and the crc, because the information
                        // about the size and crc should be stored in the header
                        // if it is not set it is automatically written in the footer.
                        // (in this case size == crc == -1 in the header)
                        // Some unzip tools need this information.
                        entry.Size = fs.Length;

                        crc32.Reset();
                        crc32.Update(buffer);
                        entry.Crc = crc32.Value;

                        // PutNextEntry must come before Write so the data is attached to this
                        // entry; with level 0 it is stored uncompressed.
                        s.PutNextEntry(entry);
                        s.Write(buffer, 0, buffer.Length);

					}
                    finally
                    {
                        if (null != fs)
                        {
                            fs.Close();
                        }
                    }
				}
			}
			finally
			{
			    // Closing the zip stream finishes the archive, and this happens before ToArray
			    // below reads the bytes, so the returned array holds the complete archive.
			    if (s != null)
			    {
			        s.Close();
			    }
			}

		    if (ms == null)
		    {
		        throw new InvalidOperationException("No memory stream for creating visurepository archive");
		    }
            // The whole archive is returned as one array, which SaveArchiveItem writes to the
            // archive stream in a single call.
            return ms.ToArray();
		}

		/// <summary>
		/// Extracts a zipped folder structure.
		/// </summary>
		/// <param name="stRootpath">The folder to which the archive is extracted.</param>
		/// <param name="stream">The stream for the archive.</param>
		/// <param name="notifyHandler">The notify handler.</param>
		/// <returns>True, if extraction should continue, False if operation was canceled.</returns>
		public static bool ExtractZippedFolderStructure(string stRootpath, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			// The incoming stream is copied, from its current position to its end, into a
			// temporary file, and the ZipFile below reads from that file.
			string stTempFileName = CreateTemporaryFileCopy(stream);

		    AuthFileStream fs = null;

            try
            {
                fs = new AuthFileStream(stTempFileName, FileMode.Open, FileAccess.Read);
                ZipFile zip = new ZipFile(fs);
            
                // Entries are handled in archive order; the first Cancel returns false at once,
                // leaving entries already written in stRootpath where they are.
                foreach (ZipEntry zipEntry in zip)
                {
                    if (!ExtractZippedFile(stRootpath, zip, zipEntry, notifyHandler))
                    {
                        return false;
                    }
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
                // The temporary file is deleted on success, cancel and exception alike, and only
                // after the file stream is closed.
                SafeDeleteTempFile(stTempFileName);
            }

			return true;
		}

		/// <summary>
		/// Returns the repository profile folder for the given repository source and profile name.
		/// </summary>
		/// <param name="stReposPath">The repository source path.</param>
		/// <param name="stProfileName">The profile name.</param>
		/// <returns>The profile folder.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="stReposPath"/> is null.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="stProfileName"/> is null.</exception>
		public static string ProfileFolder(string stReposPath, string stProfileName)
		{
			if (stReposPath == null)
			{
				throw new ArgumentNullException("stReposPath");
			}

			if (stProfileName == null)
			{
				throw new ArgumentNullException("stProfileName");
			}

			// Example: "D:\Repo" and "Std" give "D:\Repo\profiles\Std"; SaveArchiveItem zips this
			// folder and ExtractionHelpVisuProfile installs into it.
			return Path.Combine(Path.Combine(stReposPath, "profiles"), stProfileName);
		}

	    /// <summary>
        /// Returns the repository extension folder for the given repository source and profile name.
        /// </summary>
        /// <param name="stReposPath">The repository source path.</param>
        /// <param name="stProfileName">The profile name.</param>
        /// <returns>The extension folder.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="stReposPath"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="stProfileName"/> is null.</exception>
	    public static string ExtensionFolder(string stReposPath, string stProfileName)
	    {
            if (stReposPath == null)
            {
                throw new ArgumentNullException("stReposPath");
            }

            if (stProfileName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }

            string stExtensionsFolder = Path.Combine(stReposPath, "extensions");
            // A name such as "Foo, 1.0 (Bar)" splits into "Foo", " 1.0 ", "Bar" and an empty
            // string; at least three parts are needed, so a name without a comma or parenthesis
            // throws IndexOutOfRangeException below.
            string[] components = stProfileName.Split(new char[] { ',', '(', ')' });
	        // The trimmed parts are nested third, first, second, so the example becomes
	        // "D:\Repo\extensions\Bar\Foo\1.0".
	        return Path.Combine(Path.Combine(Path.Combine(stExtensionsFolder, components[2].Trim()), components[0].Trim()), components[1].Trim());
	    }

		/// <summary>
		/// Path.GetTempFileName creates an empty file, which is then overwritten with the stream
		/// contents; the caller owns the returned path and must delete it.
		/// </summary>
		private static string CreateTemporaryFileCopy(Stream stream)
		{
			string stTempFile = Path.GetTempFileName();

		    AuthFileStream tmpFile = null;

            try
            {
                // FileMode.Create truncates the empty file GetTempFileName already created instead
                // of failing because it exists.
                tmpFile = new AuthFileStream(stTempFile, FileMode.Create, FileAccess.Write);
			    CopyStream(stream, tmpFile);
            }
            finally
            {
                if (tmpFile != null)
                {
                    tmpFile.Close();
                }
            }
			

			return stTempFile;
		}

        /// <summary>
        /// A single 64 KiB buffer (65536 bytes) shared by every CopyStream call in this class
        /// instead of allocating one per copy.
        /// </summary>
        static readonly byte[] s_buffer = new byte[64 * 1024];

		/// <summary>
		/// Copies until Read returns 0, without rewinding the source or closing either stream; a
		/// 150000-byte source is written in three chunks of 65536, 65536 and 18928 bytes.
		/// </summary>
		private static void CopyStream(Stream source, Stream dest)
		{
			int iRead;
			while ((iRead = source.Read(s_buffer, 0, s_buffer.Length)) > 0)
			{
				dest.Write(s_buffer, 0, iRead);
			}
		}

		/// <summary>
		/// Tries up to 10 times with a 250 ms pause after each failed attempt, so the wait is at
		/// most about 2.5 seconds, and stops as soon as the file no longer exists.
		/// </summary>
		private static void SafeDeleteTempFile(string stFile)
		{
			for (int iTry = 0; iTry < 10; iTry++)
			{
				if (AuthFile.Exists(stFile))
				{
					AuthFile.Delete(stFile);
				}

				if (!AuthFile.Exists(stFile))
				{
					break;
				}

				System.Threading.Thread.Sleep(250);
			}
		}

		/// <summary>
		/// Places one entry under the root, rejects names that resolve outside it and asks before
		/// replacing an existing file; a false result makes the caller stop the whole extraction.
		/// </summary>
		private static bool ExtractZippedFile(string stRootpath, ZipFile zip, ZipEntry zipEntry, IExtractProjectArchiveNotifyHandler notifyHandler)
		{

			string stDestFile = Path.Combine(stRootpath, zipEntry.Name);
			// The check runs before any existence test or write, so an entry named like "..\x.txt"
			// throws before anything touches the disk.
			EnsureInsideFolder(stRootpath, stDestFile);

            if (AuthFile.Exists(stDestFile))
			{
				PromptOverwriteResult res = notifyHandler.PromptOverwrite(stDestFile, null);
				// Yes falls through to extraction, YesForAll returns true without writing this
				// entry, Cancel returns false, and any other result also falls through to
				// DoExtract.
				switch (res)
				{
					case PromptOverwriteResult.Yes:
						break;
					case PromptOverwriteResult.YesForAll:
						return true;
					case PromptOverwriteResult.Cancel:
						return false;
				}
			}

			DoExtract(stDestFile, zip, zipEntry);

			return true;
		}

		private static void EnsureInsideFolder(string stRootpath, string stDestFile)
		{
			// Path.GetFullPath throws on an empty string, so an empty root is read as the current
			// directory ".".
			string stRootFull = Path.GetFullPath(stRootpath.Length == 0 ? "." : stRootpath);
			// GetFullPath collapses "." and ".." segments, so the comparison below sees where the
			// entry really lands.
			string stDestFull = Path.GetFullPath(Path.Combine(stRootFull, stDestFile));
			// A trailing separator is ensured so that for root "C:\data" a sibling such as
			// "C:\data2\x" does not pass the prefix test.
			string stPrefix = stRootFull.EndsWith(Path.DirectorySeparatorChar.ToString())
				? stRootFull
				: stRootFull + Path.DirectorySeparatorChar;
			// The prefix test ignores case; a miss throws InvalidDataException, which ends the
			// extraction of the whole archive.
			if (!stDestFull.StartsWith(stPrefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException("Archive entry lies outside of the destination folder: " + stDestFile);
			}
		}

		private static void DoExtract(string stDestFile, ZipFile zip, ZipEntry zipEntry)
		{
		    AuthFileStream outputFile = null;
            try
            { 
                // Missing parent folders for nested entries are created first; FileMode.Create
                // then replaces an existing file's contents.
                Directory.CreateDirectory(Path.GetDirectoryName(stDestFile));
                outputFile = new AuthFileStream(stDestFile, FileMode.Create, FileAccess.Write);
                // The entry's decompressed data is copied through the shared buffer.
                CopyStream(zip.GetInputStream(zipEntry), outputFile);
            }
            finally
            {
                if (outputFile != null)
                {
                    outputFile.Close();
                }
            }
		}
	}

	/// <summary>
	/// Category object for exporting visual repository profiles into a visu project file archive.
	/// Exporting multiple profiles is done by calling this category multiple times, one per profile.
	/// Importing occurs for each profile separately.
	/// </summary>
	/// <remarks>
	/// Is created via an own service extension, which routes the GetArchiveItems and initialization calls to the 
	/// visualization service class.
	/// </remarks>
    [TypeGuid("{56038349-74C1-4c08-A43A-78A2533B3E5E}")]
	public class ProjectArchiveCategory : IProjectArchiveCategory
	{
		#region IArchiveServiceCategory Members

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryDescriptionComment$</placeholder>
		/// </summary>
		public string Description
		{
			get { return Strings.ArchiveReposProfile_Description; }
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryNameComment$</placeholder>
		/// </summary>
		public string Name
		{
			get { return Strings.ArchiveReposProfile_Name; }
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryExtractArchiveItemComment$</placeholder>
		/// </summary>
		/// <param name="stProjectFilePath"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam0Comment$</placeholder></param>
		/// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam1Comment$</placeholder></param>
		/// <param name="stream"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam2Comment$</placeholder></param>
		/// <param name="notifyHandler"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam3Comment$</placeholder></param>
		/// <returns><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemReturnsComment$</placeholder></returns>
		public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			// A new helper per item means no state carries over between items; false tells the
			// archive service the user cancelled.
			ExtractionHelpVisuProfile helper = new ExtractionHelpVisuProfile(stArchiveItemId, stream, notifyHandler);
			return helper.Extract();
		}

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsComment$</placeholder>
        /// </summary>
        /// <param name="stProjectFilePath"><placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsParam0Comment$</placeholder></param>
        /// <param name="stArchiveItemIds"><placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsParam1Comment$</placeholder></param>
        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
		{
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameComment$</placeholder>
		/// </summary>
		/// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameParam0Comment$</placeholder></param>
		/// <returns><placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameReturnsComment$</placeholder></returns>
		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
			// The display name is the profile part of the id; a null or malformed id throws from
			// the ArchiveId constructor.
			ArchiveId id = new ArchiveId(stArchiveItemId);
			return id.ProfileName;
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHComment$</placeholder>
		/// </summary>
		/// <param name="nProjectHandle"><placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHParam0Comment$</placeholder></param>
		/// <returns><placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHReturnsComment$</placeholder></returns>
		public System.Collections.Generic.IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			// Only the primary project's handle yields items; any other handle, or no primary
			// project, gives an empty array.
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null || nProjectHandle != primaryProject.Handle)
			{
				return new string[0];
			}

            // At most one item is offered, built from the active profile's source name and profile
            // name; with no active profile nothing is exported.
            VisualizationProfile activeProfile = VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign;
		    if (activeProfile != null)
			{
				ArchiveId id = new ArchiveId(activeProfile.ContainingSource.Name, activeProfile.Name);
				return new string[] { id.ArchiveItemId };
			}

			return new string[0];
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHComment$</placeholder>
		/// </summary>
		/// <param name="nProjectHandle"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam0Comment$</placeholder></param>
		/// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam1Comment$</placeholder></param>
		/// <param name="stream"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam2Comment$</placeholder></param>
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
			// The id is decoded into repository and profile names, and the source is then looked
			// up by name.
			ArchiveId id = new ArchiveId(stArchiveItemId);
			IRepositorySource src = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName);
			// Debug.Assert is evaluated only in debug builds.
			Debug.Assert(src != null);

			// Zips the profile's folder under the source root; entry names are relative to that
			// folder, so extraction can install them under whichever source is chosen later.
			byte[] zippedFolder = ArchiveCategoryUtils.CreateZippedFolderStructure(ArchiveCategoryUtils.ProfileFolder(src.RootFolder, id.ProfileName));

			// The stream is written to but not closed; the caller owns it.
			stream.Write(zippedFolder, 0, zippedFolder.Length);
		}

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategorySelectByDefaultComment$</placeholder>
        /// </summary>
        public bool SelectByDefault
        {
            // The category is not preselected.
            get { return false; }
        }

		#endregion
	}

	/// <summary>
	/// Helper class to assemble and decompose an archive id for project archive categories exporting visual profiles
	/// or visu extensions.
	/// </summary>
	class ArchiveId
	{
		/// <summary>
		/// Encoded id as stored in the archive; both constructors leave it and the two decoded
		/// names set.
		/// </summary>
		private string _stId;
		private string _stReposName;
		private string _stProfileName;

		/// <summary>
		/// Decoding constructor: null throws ArgumentNullException, and an id with fewer than two
		/// '|'-separated parts throws ArgumentException.
		/// </summary>
		public ArchiveId(string stId)
		{
			if (stId == null)
			{
				throw new ArgumentNullException("stId");
			}
			_stId = stId;
			if (!Parse())
			{
				throw new ArgumentException("stId");
			}
		}

		/// <summary>
		/// Encoding constructor: both names must be non-null, and Fill then derives the id string
		/// from them.
		/// </summary>
		public ArchiveId(string stReposName, string stProfileName)
		{
			if (stReposName == null)
			{
				throw new ArgumentNullException("stReposName");
			}
			if (stProfileName == null)
			{
				throw new ArgumentNullException("stProfileName");
			}
			_stReposName = stReposName;
			_stProfileName = stProfileName;
			Fill();
		}

		public string ArchiveItemId
		{
			get { return _stId; }
		}

		public string RepositoryName
		{
			get { return _stReposName; }
		}

		public string ProfileName
		{
			get { return _stProfileName; }
		}

		/// <summary>
		/// Each name is escaped against '|' and the two are joined around a single '|', then the
		/// whole string goes through EscapePathChars.
		/// </summary>
		private void Fill()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			char[] separator = new char[] { '|' };
			builder.Append(EscapeHelper.Escape(_stReposName, separator));
			builder.Append('|');
			builder.Append(EscapeHelper.Escape(_stProfileName, separator));
			_stId = EscapeHelper.EscapePathChars(builder.ToString());
		}

		/// <summary>
		/// Reverses Fill by unescaping the whole id and splitting on '|'; parts beyond the second
		/// are ignored, and fewer than two make the constructor throw.
		/// </summary>
		private bool Parse()
		{
			string[] components = EscapeHelper.Unescape(_stId).Split(new char[] { '|' });
			if (components.Length < 2)
			{
				return false;
			}
			_stReposName = components[0];
			_stProfileName = components[1];
			return true;
		}
	}

	/// <summary>
	/// Category object for exporting visual repository extensions into a visu project file archive.
	/// Exporting multiple extensions is done by calling this category multiple times, one per extension.
	/// Importing occurs for each extension profile separately.
	/// </summary>
    [TypeGuid("{A232FB49-D4E0-4e3a-B21B-08A5526A6688}")]
	public class ExtensionsProjectArchiveCategory : IProjectArchiveCategory
    {
        #region IArchiveServiceCategory Members

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryDescriptionComment$</placeholder>
        /// </summary>
        public string Description
        {
            get { return Strings.ExtensionsArchiveReposProfile_Description; }
        }

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryNameComment$</placeholder>
        /// </summary>
        public string Name
        {
            get { return Strings.ExtensionsArchiveReposProfile_Name; }
        }

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryExtractArchiveItemComment$</placeholder>
        /// </summary>
        /// <param name="stProjectFilePath"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam0Comment$</placeholder></param>
        /// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam1Comment$</placeholder></param>
        /// <param name="stream"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam2Comment$</placeholder></param>
        /// <param name="notifyHandler"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam3Comment$</placeholder></param>
        /// <returns><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemReturnsComment$</placeholder></returns>
        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            ExtractionHelpVisuExtension helper = new ExtractionHelpVisuExtension(stArchiveItemId, stream, notifyHandler);
            return helper.Extract();
        }

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsComment$</placeholder>
        /// </summary>
        /// <param name="stProjectFilePath"><placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsParam0Comment$</placeholder></param>
        /// <param name="stArchiveItemIds"><placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsParam1Comment$</placeholder></param>
        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
        }

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameComment$</placeholder>
        /// </summary>
        /// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameParam0Comment$</placeholder></param>
        /// <returns><placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameReturnsComment$</placeholder></returns>
        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            ArchiveId id = new ArchiveId(stArchiveItemId);
            return id.ProfileName;
        }

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHComment$</placeholder>
        /// </summary>
        /// <param name="nProjectHandle"><placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHParam0Comment$</placeholder></param>
        /// <returns><placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHReturnsComment$</placeholder></returns>
        public System.Collections.Generic.IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null || nProjectHandle != primaryProject.Handle)
            {
                return new string[0];
            }

            IVisualizationProfile[] activeExtensions = VisualProfileManager.Singleton.ActiveExtensions;
            if (activeExtensions != null && activeExtensions.Length != 0)
            {
                List<string> ids = new List<string>();
                foreach (VisualizationExtension ext in activeExtensions)
                {
                    ArchiveId id = new ArchiveId(ext.ContainingSource.Name, ext.DisplayName);
                    ids.Add(id.ArchiveItemId);
                }
                return ids.ToArray();
            }

            return new string[0];
        }

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHComment$</placeholder>
        /// </summary>
        /// <param name="nProjectHandle"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam0Comment$</placeholder></param>
        /// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam1Comment$</placeholder></param>
        /// <param name="stream"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam2Comment$</placeholder></param>
        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            ArchiveId id = new ArchiveId(stArchiveItemId);
            IRepositorySource src = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName);
            Debug.Assert(src != null);

            byte[] zippedFolder = ArchiveCategoryUtils.CreateZippedFolderStructure(ArchiveCategoryUtils.ExtensionFolder(src.RootFolder, id.ProfileName));

            stream.Write(zippedFolder, 0, zippedFolder.Length);
        }

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategorySelectByDefaultComment$</placeholder>
        /// </summary>
        public bool SelectByDefault
        {
            get { return false; }
        }

        #endregion
    }

    /// <summary>
	/// Class for extracting profiles to the hard disk during extracting of a project archive file.
	/// </summary>
	abstract class ExtractionHelpBase
	{
		/// <summary>
		/// Set once by the constructor and used by Extract; the stream is read there and never
		/// closed by this class.
		/// </summary>
		private string _archiveItemId;
		private Stream _stream;
		private IExtractProjectArchiveNotifyHandler _notifyHandler;

        /// <summary>
        /// Abstract method to find an already existing profile/extension in the currently loaded repository.
        /// </summary>
        /// <param name="src">The containing repository source.</param>
        /// <param name="name">The name of the searched profile/extension.</param>
        /// <returns>The profile/extension or null if non-existing.</returns>
        protected abstract IRepositoryProfile FindExistingByName(RepositorySource src, string name);

        /// <summary>
        /// Gets the prompt message for overwriting an existing profile/extension.
        /// </summary>
        protected abstract string OverwriteMsgPattern { get; }

        /// <summary>
        /// Abstract method to delete a profile or an extension.
        /// </summary>
        /// <param name="src">The containing repository.</param>
        /// <param name="profile">The profile or extension to be deleted.</param>
        protected abstract void DeleteExisting(RepositorySource src, IVisualizationProfile profile);

        /// <summary>
        /// Gets the folder to which the profile/extension should be unzipped.
        /// </summary>
        /// <param name="src">The containing repository source.</param>
        /// <param name="name">The name of the profile/extension.</param>
        /// <returns>The destination folder path.</returns>
        protected abstract string DestinationFolder(RepositorySource src, string name);

        /// <summary>
        /// Performs a consistency check on the folder of the newly extracted profile or extension.
        /// </summary>
        /// <param name="src">The repository source.</param>
        /// <param name="name">The name of the profile/extension.</param>
        /// <returns>Null if the check was successful otherwise a list of error messages.</returns>
        protected abstract ICollection<string> ConsistencyCheck(RepositorySource src, string name);

        /// <summary>
        /// Gets the extracted profile/extension afterwards.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="name">The name.</param>
        /// <returns>The profile/extension.</returns>
        protected abstract VisualizationProfile GetProfileAfterExtraction(RepositorySource src, string name);

        /// <summary>
		/// Creates an instance of the helper class.
		/// </summary>
		/// <remarks>
		/// Is created via an own service extension, which routes the GetArchiveItems and initialization calls to the 
		/// visualization service class.
		/// </remarks>
		/// <param name="archiveItemId">The archiveitem id containing the profile definition.</param>
		/// <param name="stream">The stream containing the profiles files as an archive.</param>
		/// <param name="notifyHandler">Notify handler for asking the user.</param>
        protected ExtractionHelpBase(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			_archiveItemId = archiveItemId;
			_stream = stream;
			_notifyHandler = notifyHandler;
		}

        /// <summary>
		/// Performs the actual extracting.
		/// </summary>
		/// <returns><c>True</c>, if extracting was successful, <c>false</c> if the user would like to cancel the process.</returns>
		internal bool Extract()
		{
			// A malformed id throws here, before any folder is created.
			ArchiveId id = new ArchiveId(_archiveItemId);
			
			// When the archived repository name is unknown here, or the found source is not a
			// RepositorySource, the content goes into the first internal source instead.
			RepositorySource src = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName) as RepositorySource;
			if (src == null)
			{
				src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
			}

            if (src == null)
            {
                throw new Exception("No Repository source existing");
            }

            string stTemp = null;
            try
            {
                // A GUID-named temporary folder per call keeps repeated imports from mixing their
                // files.
                stTemp = APEnvironment.Engine.TemporaryFileService.GetTempFolder(Guid.NewGuid().ToString());

                // On cancel false is returned, and the finally block still removes the temporary
                // folder.
                if (!ArchiveCategoryUtils.ExtractZippedFolderStructure(stTemp, _stream, _notifyHandler))
                {
                    return false;
                }

                return DoInstallIfNecessary(src, id, stTemp);
            }
            finally
            {
                if (stTemp != null)
                {
                    // The temporary folder is removed on success, cancel or exception; by then any
                    // installed files have already been copied out of it.
                    Utilities.DeleteDirectory(stTemp);
                }
            }
		}

        /// <summary>
        /// Installs or makes other actions if necessary to get the profile in postion to use.
        /// </summary>
        /// <param name="src">The repository source.</param>
        /// <param name="id">The archive id.</param>
        /// <param name="extractedContent">The folder path containing the extracted content.</param>
        private bool DoInstallIfNecessary(RepositorySource src, ArchiveId id, string extractedContent)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(id != null, "id != null");

            // The destination folder and the existing-item lookup use the same name from the id,
            // under the chosen source, which may be the fallback.
            string reposFolder = DestinationFolder(src, id.ProfileName);
            IRepositoryProfile existing = FindExistingByName(src, id.ProfileName);
            
            if (existing != null)
            {
                // Identical content means nothing needs installing, so true is returned without a
                // prompt.
                if (Utilities.FolderContentsEqual(extractedContent, reposFolder))
                {
                    return true;
                }
                // The pattern gets the profile name as argument 0 and the archived repository name
                // as argument 1, even when the fallback source is used.
                string stMessage = String.Format(OverwriteMsgPattern, id.ProfileName, id.RepositoryName);
                PromptOverwriteResult res = _notifyHandler.PromptOverwrite(id.ProfileName, stMessage);
                // Yes continues to delete and copy, YesForAll returns true without installing,
                // Cancel returns false, and any other result also continues to delete and copy.
                switch (res)
                {
                    case PromptOverwriteResult.Yes:
                        break;
                    case PromptOverwriteResult.YesForAll:
                        return true;
                    case PromptOverwriteResult.Cancel:
                        return false;
                }
                // Runs only after the prompt allowed it, and before the copy into the same folder.
                DeleteExisting(src, existing.Profile);
            }
            
            // Copies the extracted tree into the destination folder, for new items as well as
            // replaced ones.
            Utilities.CopyFilesRecursively(extractedContent, reposFolder);
            
            // perform consistency check for the extracted files
            ICollection<string> additionalErrorInfo = ConsistencyCheck(src, id.ProfileName);
            // Errors are shown and the item is neither loaded nor committed, yet true is still
            // returned, so the remaining archive items are processed.
            if (additionalErrorInfo != null)
            {
                Utilities.ShowConsistencyMessageBox(additionalErrorInfo);
            }
            else
            {
                // Only content that passed the check is loaded, and the source then commits its
                // newly created profiles.
                GetProfileAfterExtraction(src, id.ProfileName).AssureProfileLoaded(true);
                src.CommitOrDeleteCreatedProfiles();
            }

            return true;
        }
	}
    
    /// <summary>
    /// Concrete derivate for profiles.
    /// </summary>
    internal class ExtractionHelpVisuProfile : ExtractionHelpBase
    {
        /// <summary>
        /// Creates an instance of the helper class.
        /// </summary>
        /// <remarks>
        /// Is created via an own service extension, which routes the GetArchiveItems and initialization calls to the 
        /// visualization service class.
        /// </remarks>
        /// <param name="archiveItemId">The archiveitem id containing the profile definition.</param>
        /// <param name="stream">The stream containing the profiles files as an archive.</param>
        /// <param name="notifyHandler">Notify handler for asking the user.</param>
        internal ExtractionHelpVisuProfile(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
            : base(archiveItemId, stream, notifyHandler)
        {
        }

        /// <summary>
        /// Profiles are installed to the profiles/&lt;name&gt; folder of the source root.
        /// </summary>
        protected override string DestinationFolder(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(name != null, "name != null");

            return ArchiveCategoryUtils.ProfileFolder(src.RootFolder, name);
        }

        protected override string OverwriteMsgPattern
        {
            get
            {
                return Strings.ArchiveRepos_OverwritingExistingRepositoryProfile;
            }
        }

        /// <summary>
        /// Consistency is checked across the source root through the repository service; its
        /// messages are returned on failure and null on success, matching the base contract.
        /// </summary>
        protected override ICollection<string> ConsistencyCheck(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            string[] stErrMsgs;
            if (!APEnvironment.VisualElementRepository.CheckConsistency(src.RootFolder, src.Name, out stErrMsgs))
            {
                return stErrMsgs;
            }
            return null;
        }

        protected override void DeleteExisting(RepositorySource src, IVisualizationProfile profile)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(profile != null, "profile != null");

            // Deletion goes through the repository service using the profile's Name.
            APEnvironment.VisualElementRepository.DeleteProfile(src, profile.Name);
        }

        protected override IRepositoryProfile FindExistingByName(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(name != null, "name != null");

            // Delegates to the utility lookup, which rejects a null source or name.
            return ArchiveCategoryUtils.FindProfileByName(src, name);
        }

        protected override VisualizationProfile GetProfileAfterExtraction(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(name != null, "name != null");
            // The source resolves the freshly copied profile by name.
            return src.GetVisualizationProfileAfterExtracting(name);
        }
    }

    /// <summary>
    /// Concrete derivate for extensions.
    /// </summary>
    internal class ExtractionHelpVisuExtension : ExtractionHelpBase
    {
        /// <summary>
        /// Creates an instance of the helper class.
        /// </summary>
        /// <remarks>
        /// Is created via an own service extension, which routes the GetArchiveItems and initialization calls to the 
        /// visualization service class.
        /// </remarks>
        /// <param name="archiveItemId">The archiveitem id containing the extension definition.</param>
        /// <param name="stream">The stream containing the extensions resource files as an archive.</param>
        /// <param name="notifyHandler">Notify handler for asking the user.</param>
        internal ExtractionHelpVisuExtension(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
            : base(archiveItemId, stream, notifyHandler)
        {
        }

        /// <summary>
        /// Extensions use the extensions/&lt;third&gt;/&lt;first&gt;/&lt;second&gt; layout built by
        /// ExtensionFolder.
        /// </summary>
        protected override string DestinationFolder(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(name != null, "name != null");

            return ArchiveCategoryUtils.ExtensionFolder(src.RootFolder, name);
        }

        protected override string OverwriteMsgPattern
        {
            get
            {
                return Strings.Package_OverwritingExistingRepositoryExtension;
            }
        }

        protected override ICollection<string> ConsistencyCheck(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(name != null, "name != null");

            // Collects the checker's messages for the extension's own folder only.
            List<string> results = new List<string>();
            string stProfileFolder = ArchiveCategoryUtils.ExtensionFolder(src.RootFolder, name);
            FileSystemRepositoryProfileConsistencyChecker consistencyChecker = new FileSystemRepositoryProfileConsistencyChecker(
                src.RootFolder, name, false, true);
            consistencyChecker.CheckConsistency(stProfileFolder, results, false);
            // An empty list is turned into null because the base class treats any non-null result
            // as failure.
            if (results.Count > 0) return results;

            return null;
        }

        protected override void DeleteExisting(RepositorySource src, IVisualizationProfile profile)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(profile != null, "profile != null");

            // The cast requires an extension; deletion is keyed by DisplayName, the same name
            // FindExtensionByName matches on.
            IVisualizationExtension extension = (IVisualizationExtension)profile;
            APEnvironment.VisualElementRepository.DeleteExtension(src, extension.DisplayName);
        }

        protected override IRepositoryProfile FindExistingByName(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(name != null, "name != null");

            // The match ignores case and needs the source to implement IRepositorySource3.
            return ArchiveCategoryUtils.FindExtensionByName(src, name);
        }

        protected override VisualizationProfile GetProfileAfterExtraction(RepositorySource src, string name)
        {
            Debug.Assert(src != null, "src != null");
            Debug.Assert(name != null, "name != null");
            // Same split as ExtensionFolder: "Foo, 1.0 (Bar)" becomes
            // GetVisualizationProfile("Foo", true, "Bar", "1.0").
            string[] components = name.Split(new char[] { ',', '(', ')' });
            return src.GetVisualizationProfile(components[0].Trim(), true, components[2].Trim(), components[1].Trim());
        }
    }

    /// <summary>
    /// Category object for exporting all visual repository profiles into a visu project file archive.
	/// Exporting multiple profiles is done by calling this category multiple times, one per repository.
	/// Importing occurs for each repository separately.
    /// </summary>
    /// <remarks>
    /// Is created via an own service extension, which routes the GetArchiveItems and initialization calls to the 
    /// visualization service class.
    /// </remarks>
    [TypeGuid("{676094E5-7793-40e2-B152-23D7405508BB}")]
    public class ObsoleteProjectArchiveCategory : IProjectArchiveCategory
	{
		#region IArchiveServiceCategory Members

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryNameComment$</placeholder>
		/// </summary>
		public string Name
		{
			get { return Strings.ArchiveRepos_Name; }
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryDescriptionComment$</placeholder>
		/// </summary>
		public string Description
		{
			get { return Strings.ArchiveRepos_Description; }
		}

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategorySelectByDefaultComment$</placeholder>
        /// </summary>
        public bool SelectByDefault
        {
            get { return false; }
        }

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHComment$</placeholder>
		/// </summary>
		/// <param name="nProjectHandle"><placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHParam0Comment$</placeholder></param>
		/// <returns><placeholder>$ClassArchiveServiceCategoryGetArchiveItemIdsNHReturnsComment$</placeholder></returns>
		public System.Collections.Generic.IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			// No items are ever offered, so this category adds nothing on export; its other
			// members act only on ids handed to them.
			return new string[0];
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameComment$</placeholder>
		/// </summary>
		/// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameParam0Comment$</placeholder></param>
		/// <returns><placeholder>$ClassArchiveServiceCategoryGetArchiveItemDisplayNameReturnsComment$</placeholder></returns>
		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
			// Inside this class ArchiveId refers to the nested four-part type, not the two-part
			// one above, and the display name is the repository name.
			ArchiveId id = new ArchiveId(stArchiveItemId);
			return id.RepositoryName;
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHComment$</placeholder>
		/// </summary>
		/// <param name="nProjectHandle"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam0Comment$</placeholder></param>
		/// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam1Comment$</placeholder></param>
		/// <param name="stream"><placeholder>$ClassArchiveServiceCategorySaveArchiveItemNHParam2Comment$</placeholder></param>
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
			ArchiveId id = new ArchiveId(stArchiveItemId);
			// Zips the folder at the path recorded in the id, not the root folder of any current
			// source.
			byte[] zippedFolder = ArchiveCategoryUtils.CreateZippedFolderStructure(id.RepositoryPath);
			stream.Write(zippedFolder, 0, zippedFolder.Length);
		}

		/// <summary>
		/// <placeholder>$ClassArchiveServiceCategoryExtractArchiveItemComment$</placeholder>
		/// </summary>
		/// <param name="stProjectFilePath"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam0Comment$</placeholder></param>
		/// <param name="stArchiveItemId"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam1Comment$</placeholder></param>
		/// <param name="stream"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam2Comment$</placeholder></param>
		/// <param name="notifyHandler"><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemParam3Comment$</placeholder></param>
		/// <returns><placeholder>$ClassArchiveServiceCategoryExtractArchiveItemReturnsComment$</placeholder></returns>
		public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			ArchiveId id = new ArchiveId(stArchiveItemId);
			IRepositorySource src = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName);
			
			// An existing repository of the same name is only replaced after the prompt.
			if (src != null)
			{
				PromptOverwriteResult res = notifyHandler.PromptOverwrite(id.RepositoryName, String.Format(Strings.ArchiveRepos_OverwritingExistingRepository, id.RepositoryName));
				// Yes continues, YesForAll returns true with nothing extracted or added, Cancel
				// returns false, and any other result also continues.
				switch (res)
				{
					case PromptOverwriteResult.Yes:
						break;
					case PromptOverwriteResult.YesForAll:
						return true;
					case PromptOverwriteResult.Cancel:
						return false;
				}
				// The existing source is removed before extraction; its root folder is reused as
				// the target below.
				APEnvironment.VisualElementRepository.Sources.RemoveRepositorySource(src, true);
			}

			// Without a local source of that name, the content goes to the path stored in the id.
			string stPath = id.RepositoryPath;

			if (src != null)
			{
				stPath = src.RootFolder;
			}

			// Per-entry prompts may still ask about individual files that already exist in the
			// target folder.
			if (!ArchiveCategoryUtils.ExtractZippedFolderStructure(stPath, stream, notifyHandler))
			{
				return false;
			}

			// The source is added back under its archived name, at the folder just filled, with
			// the archived internal flag.
			InsertExtractedRepository(id, stPath);

			return true;
		}

        /// <summary>
        /// <placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsComment$</placeholder>
        /// </summary>
        /// <param name="stProjectFilePath"><placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsParam0Comment$</placeholder></param>
        /// <param name="stArchiveItemIds"><placeholder>$ClassArchiveServiceCategoryFinishArchiveItemsParam1Comment$</placeholder></param>
        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
		{
			// Reordering waits until all items are extracted; every id must be in the four-part
			// form, or its parse throws.
			DoOrderRepositories(stArchiveItemIds);
		}

		/// <summary>
		/// Adds the extracted repository to the currently open one.
		/// </summary>
		/// <param name="id">The ArchiveId holding all necessary informations about the repository.</param>
		/// <param name="stPath">The path of the extracted repository.</param>
		private void InsertExtractedRepository(ArchiveId id, string stPath)
		{
			APEnvironment.VisualElementRepository.Sources.AddRepositorySource(id.RepositoryName, stPath, id.Internal);
		}

		/// <summary>
		/// Sorts the repositories depending on the order numbers stored in the archive ids.
		/// </summary>
		/// <param name="stArchiveItemIds">ArchiveItemIds which can be converted into ArchiveIds.</param>
		private void DoOrderRepositories(string[] stArchiveItemIds)
		{
			// All ids are decoded first so they can be sorted by their order numbers.
			ArchiveId[] aryArchiveIds = new ArchiveId[stArchiveItemIds.Length];
			for (int i = 0; i < stArchiveItemIds.Length; i++)
			{
				aryArchiveIds[i] = new ArchiveId(stArchiveItemIds[i]);
			}

			// Ascending sort: orders 2, 0, 1 become 0, 1, 2, so moves are applied from the lowest
			// position upward.
			Array.Sort<ArchiveId>(aryArchiveIds, ArchiveIdSortAscending);

			foreach (ArchiveId id in aryArchiveIds)
			{
				IRepositorySource src = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName);
				// Repositories that are not present locally are skipped; the others are moved to
				// the position stored in their id.
				if (src != null)
				{
					APEnvironment.VisualElementRepository.Sources.MoveRepositorySource(src, id.OrdnerNumber);
				}
			}
		}

		/// <summary>
		/// Method used as comparison delegate in calls to Array.Sort.
		/// </summary>
		/// <param name="id1">First id.</param>
		/// <param name="id2">Second id.</param>
		/// <returns>The difference of the order numbers.</returns>
		private int ArchiveIdSortAscending(ArchiveId id1, ArchiveId id2)
		{
			Debug.Assert(id1 != null && id2 != null);
			// Returns id1's order minus id2's: orders 1 and 3 give -2, so id1 sorts first.
			return (id1.OrdnerNumber - id2.OrdnerNumber);
		}

		#endregion

		/// <summary>
		/// Helper class to assemble and to decompose a project archive id.
		/// </summary>
		internal class ArchiveId
		{
			/// <summary>
			/// Encoded id; the four fields below hold its decoded parts.
			/// </summary>
			private string _stId;

			private string _stReposName;

			private string _stReposPath;

			private int _iOrder;

			private bool _bInternal;

			/// <summary>
			/// Creates an instance of the helper class for further decomposition of the given id.
			/// </summary>
			/// <param name="stId">The items id.</param>
			public ArchiveId(string stId)
			{
				if (stId == null)
				{
					throw new ArgumentNullException("stId");
				}
				_stId = stId;
				if (!Parse())
				{
					throw new ArgumentException("stId");
				}
			}

			/// <summary>
			/// Creates an archive id from the given informations which can be used to identify an Archive Category Item.
			/// </summary>
			/// <param name="stReposName">The repository name.</param>
			/// <param name="stReposPath">The repository path.</param>
			/// <param name="bInternal">True if repository is internal.</param>
			/// <param name="iOrder">A number to sort the repositories.</param>
			public ArchiveId(string stReposName, string stReposPath, bool bInternal, int iOrder)
			{
				if (stReposName == null)
				{
					throw new ArgumentNullException("stReposName");
				}
				if (stReposName == null)
				{
					throw new ArgumentNullException("stReposPath");
				}
				// Stores the parts, and Fill then derives the encoded id from them.
				_stReposPath = stReposPath;
				_stReposName = stReposName;
				_bInternal = bInternal;
				_iOrder = iOrder;
				Fill();
			}

			/// <summary>
			/// Gets the archive item id associated with this class instance.
			/// </summary>
			public string ArchiveItemId
			{
				get { return _stId; }
			}

			/// <summary>
			/// Gets the repository name.
			/// </summary>
			public string RepositoryName
			{
				get { return _stReposName; }
			}

			/// <summary>
			/// Gets the repository path.
			/// </summary>
			public string RepositoryPath
			{
				get { return _stReposPath; }
			}

			/// <summary>
			/// Gets whether the repository is internal.
			/// </summary>
			public bool Internal
			{
				get { return _bInternal; }
			}

			/// <summary>
			/// Gets the order number used to place them in the correct order again.
			/// </summary>
			public int OrdnerNumber
			{
				get { return _iOrder; }
			}

			/// <summary>
			/// Joins name, path, internal flag and order number, each escaped against '|', with
			/// single '|' separators; the flag is written as "True" or "False" by Boolean.ToString.
			/// </summary>
			private void Fill()
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				char[] separator = new char[] { '|' };
				builder.Append(EscapeHelper.Escape(_stReposName, separator));
				builder.Append('|');
				builder.Append(EscapeHelper.Escape(_stReposPath, separator));
				builder.Append('|');
				builder.Append(EscapeHelper.Escape(_bInternal.ToString(), separator));
				builder.Append('|');
				builder.Append(EscapeHelper.Escape(_iOrder.ToString(), separator));
				_stId = EscapeHelper.EscapePathChars(builder.ToString());
			}

			/// <summary>
			/// Needs at least four '|'-separated parts, so a two-part profile id yields false and
			/// an ArgumentException from the constructor; extra parts are ignored.
			/// </summary>
			private bool Parse()
			{
				string[] components = EscapeHelper.Unescape(_stId).Split(new char[] { '|' });
				if (components.Length < 4)
				{
					return false;
				}
				_stReposName = components[0];
				_stReposPath = components[1];
				// Boolean.Parse and Int32.Parse throw FormatException on unreadable text instead
				// of returning false.
				_bInternal = Boolean.Parse(components[2]);
				_iOrder = Int32.Parse(components[3]);
				return true;
			}
		}
	}
}
