using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// File and folder operations of the package designer and the installation. The localized
	/// files of the package lie in LocalizedFiles/ID/CULTURE/ under the package's base folder
	/// ("neutral" for the neutral culture).
	/// </summary>
	static class DirectoryOperation
	{
		private const string LOCALIZED_FILES = "LocalizedFiles";
		private const string NEUTRAL = "neutral";

		public static string LocalizedFilesPath
		{
			get { return Path.Combine(Manager.Package.BaseDirectory, LOCALIZED_FILES); }
		}

		/// <summary>
		/// Creates the folder of the localized files of an id and returns it.
		/// </summary>
		public static string CreateLocalizedFilesDirectory(string stId)
		{
			string stDirectory = Path.Combine(LocalizedFilesPath, stId);
			Directory.CreateDirectory(stDirectory);
			return stDirectory;
		}

		/// <summary>
		/// Copies the file into the folder of the culture below the id's folder and returns the
		/// copy's path; a file that is there already is returned as it is.
		/// </summary>
		public static string CopyLocalizedFile(CultureInfo culture, string stIdDirectory, string stFile)
		{
			string stCultureDirectory = Path.Combine(stIdDirectory, CultureFolder(culture));
			string stSource = Path.IsPathRooted(stFile) ? stFile : Path.Combine(Manager.Package.BaseDirectory, stFile);
			string stTarget = Path.Combine(stCultureDirectory, Path.GetFileName(stSource));
			if (string.Equals(Path.GetFullPath(stSource), Path.GetFullPath(stTarget), StringComparison.OrdinalIgnoreCase))
				return stTarget;
			Directory.CreateDirectory(stCultureDirectory);
			AuthFile.Copy(stSource, stTarget, true);
			return stTarget;
		}

		private static string CultureFolder(CultureInfo culture)
		{
			return culture == null || culture.Name.Length == 0 ? NEUTRAL : culture.Name;
		}

		/// <summary>
		/// The path relative to the base folder; a path outside it is returned as it is.
		/// </summary>
		public static string GetRelativePath(string stBaseDirectory, string stPath)
		{
			string stBase = Path.GetFullPath(stBaseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string stFull = Path.GetFullPath(stPath);
			return stFull.StartsWith(stBase, StringComparison.OrdinalIgnoreCase) ? stFull.Substring(stBase.Length) : stPath;
		}

		public static void MoveDirectory(string stOldDirectory, string stNewDirectory)
		{
			if (Directory.Exists(stOldDirectory))
				Directory.Move(stOldDirectory, stNewDirectory);
		}

		/// <summary>
		/// Deletes the localized files of every id that is not listed.
		/// </summary>
		public static void DeleteUnusedLocalizedFilesDirectories(string[] ids)
		{
			if (!Directory.Exists(LocalizedFilesPath))
				return;
			foreach (string stDirectory in Directory.GetDirectories(LocalizedFilesPath))
				if (!ids.Contains(Path.GetFileName(stDirectory)))
					DeleteDirectorySync(stDirectory, true);
		}

		/// <summary>
		/// Deletes the files of the culture of each listed id.
		/// </summary>
		public static void DeleteCultureFiles(string[] ids, CultureInfo culture, string stLocalizedFilesPath)
		{
			foreach (string stId in ids)
				DeleteDirectorySync(Path.Combine(stLocalizedFilesPath, stId, CultureFolder(culture)), true);
		}

		/// <summary>
		/// Copies the folder with its files and subfolders into the target folder.
		/// </summary>
		public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
		{
			Directory.CreateDirectory(target.FullName);
			foreach (FileInfo file in source.GetFiles())
				file.CopyTo(Path.Combine(target.FullName, file.Name), true);
			foreach (DirectoryInfo subDirectory in source.GetDirectories())
				CopyAll(subDirectory, target.CreateSubdirectory(subDirectory.Name));
		}

		public static void CopyFolder(string stSource, string stDestination)
		{
			CopyAll(new DirectoryInfo(stSource), new DirectoryInfo(stDestination));
		}

		public static void FileCopy(string stSource, string stTarget)
		{
			FileCopy(stSource, stTarget, false);
		}

		public static void FileCopy(string stSource, string stTarget, bool bOverwrite)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stTarget)));
			AuthFile.Copy(stSource, stTarget, bOverwrite);
		}

		public static void CreateDirectory(string stDirectory)
		{
			Directory.CreateDirectory(stDirectory);
		}

		/// <summary>
		/// Creates the folder when it is missing; true when it exists afterwards.
		/// </summary>
		public static bool CheckDirectoryExistsAndCreate(DirectoryInfo directory)
		{
			if (!directory.Exists)
				directory.Create();
			return Directory.Exists(directory.FullName);
		}

		public static bool IsDirectory(string stPath)
		{
			return Directory.Exists(stPath);
		}

		public static void DeleteFileSync(string stFile)
		{
			if (AuthFile.Exists(stFile))
				AuthFile.Delete(stFile);
		}

		public static void DeleteDirectorySync(string stDirectory)
		{
			DeleteDirectorySync(stDirectory, true);
		}

		public static void DeleteDirectorySync(string stDirectory, bool bRecursive)
		{
			if (Directory.Exists(stDirectory))
				Directory.Delete(stDirectory, bRecursive);
		}

		/// <summary>
		/// Deletes the folder when it holds nothing; true when it was deleted.
		/// </summary>
		public static bool DeleteDirectoryIfEmpty(string stDirectory)
		{
			if (!Directory.Exists(stDirectory) || Directory.EnumerateFileSystemEntries(stDirectory).Any())
				return false;
			Directory.Delete(stDirectory);
			return true;
		}

		/// <summary>
		/// Deletes every empty folder below the base folder, innermost first.
		/// </summary>
		public static void DeleteEmptyDirectories(string stBaseDirectory)
		{
			if (!Directory.Exists(stBaseDirectory))
				return;
			foreach (string stDirectory in Directory.GetDirectories(stBaseDirectory))
			{
				DeleteEmptyDirectories(stDirectory);
				DeleteDirectoryIfEmpty(stDirectory);
			}
		}
	}
}
