using System;
using System.IO;
using System.IO.Compression;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// The documentation of the installed libraries: a compiled library brings it zipped, one
	/// entry per culture, and installing unpacks it into ROOT\COMPANY\TITLE\VERSION\CULTURE below
	/// the user's local data ("ElreVia\Library Documentation"). A page per object is named by the
	/// object guid ("GUID.html"), the library's own page is "index.html". Documentation of a
	/// library that brings none would be written by the documentation export plug-in: without it
	/// (none is in the repo) asking to create it fails with DocumentationExportNotAvailableException.
	/// </summary>
	internal class DocumentationProvider : ILibraryDocumentationProvider
	{
		public static readonly string DEFAULT_CULTURE = "en";

		public event EventHandler<LibraryDocumentationEventArgs> DocumentationCreated;

		internal static string DocumentationRoot
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElreVia"), "Library Documentation"); }
		}

		private static string GetTitleFolder(string stTitle, string stCompany)
		{
			string stFolder = Path.Combine(DocumentationRoot, Common.MakeValidIdentifier(string.IsNullOrEmpty(stCompany) ? "(General)" : stCompany));
			return Path.Combine(stFolder, Common.MakeValidIdentifier(stTitle));
		}

		public static string GetLibraryDocumentationRoot(string stTitle, string stCompany, Version version)
		{
			return Path.Combine(GetTitleFolder(stTitle, stCompany), version.ToString());
		}

		/// <summary>Unpacks the zipped documentation into the folder.</summary>
		public static void Unzip(Stream stream, string stFolder)
		{
			using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string stTarget = Path.GetFullPath(Path.Combine(stFolder, entry.FullName));
					if (!stTarget.StartsWith(Path.GetFullPath(stFolder), StringComparison.OrdinalIgnoreCase))
						continue;
					if (entry.Name.Length == 0)
					{
						Directory.CreateDirectory(stTarget);
						continue;
					}
					Directory.CreateDirectory(Path.GetDirectoryName(stTarget));
					entry.ExtractToFile(stTarget, true);
				}
			}
		}

		/// <summary>The highest version among the folders below the library's documentation folder, or null.</summary>
		public Version GetNewestVersion(string stDocPath)
		{
			Version newest = null;
			if (Directory.Exists(stDocPath))
			{
				foreach (string stFolder in Directory.GetDirectories(stDocPath))
				{
					Version version;
					if (Version.TryParse(Path.GetFileName(stFolder), out version) && (newest == null || version > newest))
						newest = version;
				}
			}
			return newest;
		}

		/// <summary>
		/// The documentation folder of the library with the display name (without the version), or
		/// null when the name does not parse; the version is the one the name gives (null for
		/// "newest").
		/// </summary>
		public string LibraryRootPath(string stDisplayName, out int nLibId, out string stProjectId, out string stDefaultPath, out Version version)
		{
			nLibId = -1;
			stProjectId = null;
			string stTitle, stCompany;
			LibManEditor.AbstractVersion abstractVersion;
			version = null;
			if (!Common.ParseDisplayName(stDisplayName, out stTitle, out abstractVersion, out stCompany))
			{
				stDefaultPath = null;
				return null;
			}
			if (abstractVersion is LibManEditor.ExactVersion)
				version = ((LibManEditor.ExactVersion)abstractVersion).ToVersion();
			stDefaultPath = GetTitleFolder(stTitle.Trim(), stCompany.Trim());
			return stDefaultPath;
		}

		public Uri GetLibraryDocumentation(string stDisplayName, Guid objectGuid, bool bForceCreation, IProgressCallback progressCallback)
		{
			bool bExists;
			Version version;
			Uri uri = TryGetLibraryDocumentation(stDisplayName, objectGuid, out bExists, out version);
			if (uri != null || !bForceCreation)
				return uri;
			if (APEnvironment.TryCreateJSONDocExporter() == null)
				throw new DocumentationExportNotAvailableException();
			throw new DocumentationExportFailedException(stDisplayName);
		}

		/// <summary>The page of the object (or the library's index) in the unpacked documentation of the library's version.</summary>
		public Uri TryGetLibraryDocumentation(string stDisplayName, Guid objectGuid, out bool bContemporaryDocExists, out Version libVersion4ContemporaryDocFile)
		{
			bContemporaryDocExists = false;
			libVersion4ContemporaryDocFile = null;
			int nLibId;
			string stProjectId, stDefaultPath;
			Version version;
			string stRoot = LibraryRootPath(stDisplayName, out nLibId, out stProjectId, out stDefaultPath, out version);
			if (stRoot == null)
				return null;
			if (version == null)
				version = GetNewestVersion(stRoot);
			if (version == null)
				return null;
			string stFolder = Path.Combine(Path.Combine(stRoot, version.ToString()), DEFAULT_CULTURE);
			foreach (string stPage in new[] { objectGuid.ToString() + ".html", "index.html" })
			{
				string stFile = Path.Combine(stFolder, stPage);
				if (File.Exists(stFile))
				{
					bContemporaryDocExists = true;
					libVersion4ContemporaryDocFile = version;
					if (DocumentationCreated != null)
						DocumentationCreated(this, new LibraryDocumentationEventArgs { Message = stFile });
					return new Uri(stFile);
				}
			}
			return null;
		}
	}
}
