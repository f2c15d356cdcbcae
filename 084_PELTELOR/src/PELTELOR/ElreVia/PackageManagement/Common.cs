/*
 * Collects static helpers for the package designer. They copy device descriptions, style folders
 * and a plug-in's referenced assemblies into an item's file location, expand %NAME% path tokens,
 * build MD5 checksums of files, directory trees and profiles, resolve settings-file paths and
 * check file-system rights. Most helpers keep no state: EnumerateUsers caches its result in
 * s_stUsers, and CheckAssemblyReferences reports problems through the shared Messages list, which
 * it can clear first and shows at the end. FrameConfigurationCache holds each loaded menu,
 * toolbar, shortcut and view-startup configuration per profile and user until it is saved, and
 * then evicts it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	#region Common

	internal static partial class Common
	{
		#region constructor, destructor

		/// <summary>
		/// Cache for EnumerateUsers: null until the first call, and never recomputed after that, so
		/// profile folders created later in the process are not picked up.
		/// </summary>
		private static string[] s_stUsers;

		internal static bool DuringPackageInstallation
		{
			get;
			set;
		}

		/// <summary>
		/// Default service id for CreateOnlineHelpService; an OEM customization value
		/// "Frame"/"OnlineHelpService" replaces it.
		/// </summary>
		private static readonly Guid GUID_ONLINEHELPSERVICE
		= new Guid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}");

		public static readonly Guid GUID_EDITCUT
			= new Guid(0x586fb001, 0x60ca, 0x4dd1, 0xa2, 0xf9, 0xf9, 0x31, 0x9e, 0xe1, 0x3c, 0x95);
		public static readonly Guid GUID_EDITCOPY
			= new Guid(0xe76b8e0b, 0x9247, 0x41e7, 0x93, 0xd5, 0x80, 0xfe, 0x36, 0xaf, 0x94, 0x49);
		public static readonly Guid GUID_EDITPASTE
			= new Guid(0x73a7678b, 0x2707, 0x44f6, 0x96, 0x3b, 0x8a, 0x4b, 0x3c, 0x5, 0xa3, 0x31);
		public static readonly Guid GUID_EDITDELETE
			= new Guid(0xc5aaecf0, 0xf55a, 0x4864, 0x87, 0x1e, 0x45, 0x84, 0xd1, 0xcc, 0xc9, 0xaf);
        
        public static readonly Guid GUID_PROJECTINFOOBJECT
            = new Guid(0x11c0fc3a, 0x9bcf, 0x4dd8, 0xac, 0x38, 0xef, 0xb9, 0x33, 0x63, 0xe5, 0x21);

		public static readonly System.Globalization.CultureInfo[] CULTURES
			= {	new System.Globalization.CultureInfo("de"),
				new System.Globalization.CultureInfo("en"),
				new System.Globalization.CultureInfo("it"),
				new System.Globalization.CultureInfo("es"),
				new System.Globalization.CultureInfo("ru"),
				new System.Globalization.CultureInfo("ja"),
				new System.Globalization.CultureInfo("zh-chs"),
				};

        #endregion constructor, destructor

        #region methods

        /// <summary>
        /// Asks the library manager for the user repository on every read; nothing is cached here.
        /// </summary>
        internal static IManagedLibraryRepository LibraryRepository
        {
            get { return APEnvironment.ManagedLibraryMgr.GetRepository(LibraryRepositoryType.UserRepository); }
        }

        public static string GetCurrentExecutingDirectory( this Assembly assembly )
        {
            return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        /// <summary>
        /// Empty or null input gives false. Otherwise the string is parsed as an absolute URI, and
        /// only file URIs, including plain rooted paths such as C:\dir, count as local.
        /// </summary>
        internal static bool IsLocalPath( string stUrl )
        {
            if ( string.IsNullOrEmpty( stUrl ) )
		        return false;

			Uri uri=new Uri (stUrl);

			return uri.IsFile;
        }

        #region File Components

        /// <summary>
        /// Copies the whole folder that holds stFileName, siblings included, into the folder of the
        /// path CreateFilePath yields for the item. It returns that target path, so files the style
        /// refers to by relative path travel with it.
        /// </summary>
        internal static string HandleVisuStyle(string stFileName, object instance)
        {
            string stVisuElementFilePath = Manager.PackageDesignerViewPresenter.CreateFilePath(instance, stFileName, null, PackageDesignerFileOptions.FileLocation | PackageDesignerFileOptions.FileName, true);
            FileInfo fileInfo = new FileInfo(stFileName);
            DirectoryOperation.CopyAll(fileInfo.Directory, new DirectoryInfo(Path.GetDirectoryName(stVisuElementFilePath)));
            return stVisuElementFilePath;
        }

        /// <summary>
        /// Returns only the target path CreateFilePath yields for the folder; this method itself
        /// copies nothing.
        /// </summary>
        internal static string HandleVisuExtension(string stFolderName, object instance)
        {
            string stVisuElementFilePath = Manager.PackageDesignerViewPresenter.CreateFilePath(instance, stFolderName, null, PackageDesignerFileOptions.FileLocation | PackageDesignerFileOptions.FileName, true);
            DirectoryInfo directorySourceExtension = new DirectoryInfo(stFolderName);
            return stVisuElementFilePath;
        }

		/// <summary>
		/// Imports the description into a throwaway repository and copies the folder the import
		/// produced next to the item's target path. It then renames device.xml in that copy to the
		/// original file name and removes the device from the temporary source. The using block
		/// disposes the temporary source even if a step throws. GetPath must match the repository's
		/// folder layout, or the copy source is wrong.
		/// </summary>
		internal static string HandleDeviceDescription(string stFileName, object instance)
		{
			string stFilePath = Manager.PackageDesignerViewPresenter.CreateFilePath(instance, stFileName, null, PackageDesignerFileOptions.FileLocation | PackageDesignerFileOptions.FileName, true);
			string stRelativeFilePath=string.Empty;

			using (TemporaryDeviceRepositorySource temporaryRepositorySource = new TemporaryDeviceRepositorySource())
			{
				// import the device description in a temporary repository
				IDeviceIdentification deviceIdent = APEnvironment.DeviceRepository.ImportDevice(stFileName, temporaryRepositorySource);

				// move the exported folders to the element path
				// copy the whole SubFolder to the new location
				string stSource = GetPath(temporaryRepositorySource.LocationUrl, deviceIdent);
				// The target is the folder of the item path, not the file itself, because the
				// whole imported folder goes there.
				string stDestination = Path.GetDirectoryName(stFilePath);
				DirectoryOperation.CopyFolder(stSource, stDestination);

                // The repository copy may hold the description under the fixed name device.xml.
                // Moving it to the original file name gives the returned path a real file.
                string stRevisionsFile = Path.Combine(stDestination, "device.xml");

                // rename the device description
				stRelativeFilePath = Path.Combine(stDestination, Path.GetFileName(stFileName));
                if (AuthFile.Exists(stRevisionsFile))
                {
                    DirectoryOperation.FileCopy( stRevisionsFile, stRelativeFilePath, true );
                    DirectoryOperation.DeleteFileSync( stRevisionsFile );
				}

				// remove the device from the temporary source
				APEnvironment.DeviceRepository.RemoveDevice(deviceIdent, temporaryRepositorySource);
			}
            // This is the full destination path plus the original file name, and it is returned
            // even when no device.xml was found to rename.
            return stRelativeFilePath;
		}

        /// <summary>
        /// Builds location\Type\Id\Version with each part escaped; for example, Id "a/b" and
        /// Version "1.0" give location\&lt;Type&gt;\a%2Fb\1.0. The Debug.Assert only checks in
        /// debug builds.
        /// </summary>
        private static string GetPath(string location, IDeviceIdentification id)
        {
            Debug.Assert(Directory.Exists(location));

            string stLoc = location;
            string stId = EscapeString(id.Id);
            string stVersion = EscapeString(id.Version);
            return Path.Combine(stLoc, id.Type.ToString() + "\\" + stId + "\\" + stVersion);
        }

        /// <summary>
        /// Keeps ASCII letters, digits, '_', '-', '.' and space, and writes every other character
        /// as %XX per UTF-8 byte. For example, '/' becomes "%2F" and 'ä' (bytes C3 A4) becomes
        /// "%C3%A4".
        /// </summary>
        private static string EscapeString(string stName)
        {
            char[] achTemp = new char[1];
            // Starts with room for twice the input length; escaped characters can grow beyond
            // that, and the builder expands as needed.
            LStringBuilder result = new LStringBuilder(stName.Length * 2);
            foreach (char ch in stName)
                if (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || ch >= '0' && ch <= '9' || "_-. ".IndexOf(ch) >= 0)
                    result.Append(ch);
                else
                {
                    // The one-element buffer is reused for each character, so GetBytes encodes
                    // only the current character.
                    achTemp[0] = ch;
                    byte[] abyBytes = Encoding.UTF8.GetBytes(achTemp);
                    for (int i = 0; i < abyBytes.Length; i++)
                        result.AppendFormat("%{0:X2}", abyBytes[i]);
                }
            return result.ToString();
        }
#endregion

        /// <summary>
        /// Prefers the command manager's hidden state when it implements ICommandManager6, and
        /// falls back to the command's own conditional visibility. Any exception from either source
        /// yields false, so the command counts as visible.
        /// </summary>
        public static bool SafeHidden( Guid commandGuid, ICommand command )
        {
            try
            {
                if ( APEnvironment.Engine.CommandManager is ICommandManager6 )
                    return ( (ICommandManager6)APEnvironment.Engine.CommandManager ).GetCommandHidden( commandGuid );

                if ( command is IHasConditionalVisibility )
                    return ( (IHasConditionalVisibility)command ).Hidden;

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Picks the help service id from OEM customization when present, else the built-in
        /// default, and lets APEnvironment create the service.
        /// </summary>
        internal static IOnlineHelpService CreateOnlineHelpService()
        {
            Guid guid = GUID_ONLINEHELPSERVICE;

            if ( APEnvironment.Engine.OEMCustomization.HasValue( "Frame", "OnlineHelpService" ) )
                guid = (Guid)APEnvironment.Engine.OEMCustomization.GetValue( "Frame", "OnlineHelpService" );

            return APEnvironment.CreateOnlineHelpService( guid );
        }

		/// <summary>
		/// A null profile means the current one. For profile "A/B" the name becomes "Standard
		/// (A_B).opt.menu" under the settings folder. The plain "Standard.opt.menu" is returned
		/// only when the profile file is missing and fallback is requested.
		/// </summary>
		internal static string GetStandardOptMenuPath(string stProfile, bool bFallbackIfFileDoesNotExist)
		{
			if (stProfile == null)
				stProfile = APEnvironment.ProfileName;

			string stComponentFileName = string.Format("Standard ({0}).opt.menu", stProfile);
			stComponentFileName = MakeValidFileName(stComponentFileName);

			string stResult = Path.Combine(APEnvironment.Engine.SettingsFolder, stComponentFileName);

			// Without fallback the profile-specific path is returned even if the file does not
			// exist yet, so callers can write to it.
			if (AuthFile.Exists(stResult) || !bFallbackIfFileDoesNotExist)
				return stResult;

			return Path.Combine(APEnvironment.Engine.SettingsFolder, "Standard.opt.menu");
		}

		/// <summary>
		/// Same lookup and fallback rules as GetStandardOptMenuPath, for the ".opt.tbar" toolbar
		/// file.
		/// </summary>
		internal static string GetStandardOptTbarPath(string stProfile, bool bFallbackIfFileDoesNotExist)
		{
			if (stProfile == null)
				stProfile = APEnvironment.ProfileName;

			string stComponentFileName = string.Format("Standard ({0}).opt.tbar", stProfile);
			stComponentFileName = MakeValidFileName(stComponentFileName);

			string stResult = Path.Combine(APEnvironment.Engine.SettingsFolder, stComponentFileName);

			if (AuthFile.Exists(stResult) || !bFallbackIfFileDoesNotExist)
				return stResult;

			return Path.Combine(APEnvironment.Engine.SettingsFolder, "Standard.opt.tbar");
		}

		/// <summary>
		/// Replaces each character Path.GetInvalidFileNameChars reports with '_', so a profile name
		/// with path separators cannot escape the settings folder.
		/// </summary>
		private static string MakeValidFileName(string stFileName)
		{
            foreach ( char ch in Path.GetInvalidFileNameChars() )
                stFileName = stFileName.Replace( ch, '_' );
			return stFileName;
		}

		/// <summary>
		/// Returns the first source flagged Internal in enumeration order, or null when none is.
		/// </summary>
		internal static IRepositorySource GetSystemDeviceRepository(IRepositorySourceCollection sources)
		{
			foreach (IRepositorySource source in sources)
			{
				if (source.Internal)
					return source;
			}
			return null;
		}

		/// <summary>
		/// Returns null for a null path, a missing file or any read or hash error. Otherwise it
		/// returns the MD5 of the whole file as hyphenated hex pairs, e.g. "9E-10-…", 47 characters
		/// for the 16 bytes.
		/// </summary>
		internal static string CalculateFileChecksum(string stFile)
		{
			if (stFile == null)
				return null;

			if (!AuthFile.Exists(stFile))
				return null;

			try
			{
				MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
				byte[] hash = provider.ComputeHash(AuthFile.ReadAllBytes(stFile));
				return BitConverter.ToString(hash);
			}
			catch
			{
				return null;
			}
		}

        /// <summary>
        /// Produces one "relative/path = checksum" line per file in the tree, e.g. "/sub/a.txt =
        /// 9E-10-…". It returns null for a null or missing directory, and an empty string for an
        /// empty tree.
        /// </summary>
        internal static string CalculateDirectoryChecksum(string stDirectory)
        {
            if (stDirectory == null)
                return null;

            if (!Directory.Exists(stDirectory))
                return null;

            Dictionary<string, string> checksumParts=new Dictionary<string,string>();

            CalculateDirectoryChecksum(string.Empty, stDirectory, checksumParts);

            StringBuilder stBuilder=new StringBuilder();
            List<string> stChecksumParts=new List<string>(checksumParts.Keys);
            // Sorting the keys makes the text independent of the order the file system lists
            // entries, so equal trees give equal strings.
            stChecksumParts.Sort();
            foreach (string stChecksumPart in stChecksumParts)
            {
                stBuilder.AppendFormat("{0} = {1}", stChecksumPart, checksumParts[stChecksumPart]);
                stBuilder.AppendLine();
            }

            return stBuilder.ToString();
        }

        /// <summary>
        /// Walks the tree depth-first, keying each file by its path relative to the root with '/'
        /// separators and a leading '/'. A file whose hash fails maps to null and shows as an empty
        /// checksum.
        /// </summary>
        private static void CalculateDirectoryChecksum(string stBaseDirectory, string stDirectory, Dictionary<string,string> checksumParts )
        {
            if (stDirectory == null)
                return;

            if (!Directory.Exists(stDirectory))
                return;

            Debug.Assert(checksumParts!=null);

            foreach (string stFile in Directory.GetFiles(stDirectory))
            {
                checksumParts[stBaseDirectory + @"/" + Path.GetFileName(stFile)] = CalculateFileChecksum(stFile);
            }

            foreach (string stSubDirectory in Directory.GetDirectories(stDirectory))
            {
                CalculateDirectoryChecksum(stBaseDirectory + @"/" + Path.GetFileName(stSubDirectory), stSubDirectory, checksumParts);
            }
        }

		/// <summary>
		/// Hashes each entry's GUID, constraint type name and constraint hash code, taking the
		/// entries in sorted GUID order. The result is the same regardless of the order GetEntries
		/// returns them, and it is null for a null profile.
		/// </summary>
		internal static string CalculateProfileChecksum(Profile profile)
		{
			if (profile == null)
				return null;

			List<Guid> entries = new List<Guid>(profile.GetEntries());
			entries.Sort();

			MemoryStream stream = new MemoryStream();
			foreach (Guid entry in entries)
			{
				VersionConstraint constraint = profile.GetVersionConstraint(entry);
				Debug.Assert(constraint != null);
				// Entries are written back to back with no separator, e.g. "<guid> =
				// SomeConstraint 12345" followed directly by the next entry.
				string stConstraintString = string.Format("{0} = {1} {2}", entry.ToString(), constraint.GetType().Name, constraint.GetHashCode().ToString(CultureInfo.InvariantCulture));
				byte[] abyBytes = Encoding.UTF8.GetBytes(stConstraintString);
				stream.Write(abyBytes, 0, abyBytes.Length);
			}

            // Closing first is fine: MemoryStream.ToArray still returns the written bytes after
            // Close.
            stream.Close();

			MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
			byte[] hash = provider.ComputeHash(stream.ToArray());
			return BitConverter.ToString(hash);
		}

        /// <summary>
        /// Formats an item as "kind: data" for display lists; the overload below does the same for
        /// post-install actions.
        /// </summary>
        internal static string GetDisplayText(IItem item)
        {
            Debug.Assert(item != null);
            return string.Format("{0}: {1}", item.GetKindText(), item.GetDataText());
        }
        internal static string GetDisplayText(IPostInstallAction action)
        {
            Debug.Assert(action != null);
            return string.Format("{0}: {1}", action.GetKindText(), action.GetDataText());
        }

		/// <summary>
		/// Replaces the first %NAME% token and reports whether the path changed. For "%AP_ROOT%\x"
		/// the percents sit at 0 and 8, the name is "AP_ROOT", and the result is the root folder
		/// followed by "\x". A lone or trailing '%' leaves the path as it is and returns false.
		/// </summary>
		private static bool ExpandOneEnvironmentVariable(ref string path)
		{
			Debug.Assert(path != null);

			int iPercent1 = path.IndexOf('%');
			if (iPercent1 < 0 || (iPercent1 + 1) >= path.Length)
				return false;

			int iPercent2 = path.IndexOf('%', iPercent1 + 1);
			if (iPercent2 < 0)
				return false;

			// The name is the text strictly between the two percents; "%%" gives an empty name,
			// which reaches the default case.
			string stVarName = path.Substring(iPercent1 + 1, iPercent2 - iPercent1 - 1);

			string stVarValue;

			switch (stVarName)
			{
			case "AP_COMMON":
				stVarValue = ComponentManager.Singleton.CommonFolder;
				break;

			case "AP_PLUGINS":
				stVarValue = ComponentManager.Singleton.PlugInsFolder;
				break;

			case "AP_PROFILES":
				stVarValue = ComponentManager.Singleton.ProfilesFolder;
				break;

			case "AP_ROOT":
				stVarValue = ComponentManager.Singleton.RootFolder;
				break;

			case "DESKTOP":
				stVarValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				break;

			case "DESKTOP_DIRECTORY":
				stVarValue = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
				break;

			case "APP_DATA_ELREVIA":
				stVarValue = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                stVarValue = Path.Combine(stVarValue, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
				break;

			case "COMMON_APP_DATA_ELREVIA":
				stVarValue = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                stVarValue = Path.Combine(stVarValue, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
				break;

			// Uses the INI-configured folder, else "..\GatewayPLC" next to the root folder. A
			// folder that does not exist expands to an empty string, so the token is removed
			// rather than kept.
			case "GATEWAYPLC":
				stVarValue = GetPLCFolderFromIni();
				if (string.IsNullOrEmpty(stVarValue))
				{
					stVarValue = Path.GetFullPath(Path.Combine(ComponentManager.Singleton.RootFolder, @"..\GatewayPLC"));
				}

				if (!Directory.Exists(stVarValue))
					stVarValue = string.Empty;
                break;

			// Any other name is read from the process environment; an undefined variable gives
			// null.
			default:
				stVarValue = Environment.GetEnvironmentVariable(stVarName);
				break;
			}

			// An unknown token is put back as it was. The path then stays unchanged, this returns
			// false and ExpandEnvironmentVariables stops, so later tokens in the same path stay
			// unexpanded.
			if (stVarValue == null)
				stVarValue = path.Substring(iPercent1, iPercent2 - iPercent1 + 1);

			string stOriginalPath = path;
			// Rebuilds the path as prefix + value + suffix, dropping the suffix when the closing
			// '%' is the last character.
			if ((iPercent2 + 1) < stOriginalPath.Length)
				path = stOriginalPath.Substring(0, iPercent1) + stVarValue + stOriginalPath.Substring(iPercent2 + 1);
			else
				path = stOriginalPath.Substring(0, iPercent1) + stVarValue;

            // Compares the strings, so a variable whose value equals its own token text also ends
            // the expansion loop.
            return !(stOriginalPath == path);            
		}

		/// <summary>
		/// Reads GatewayPLC from Settings\RepositoryLocations.ini under the root folder, using the
		/// current profile's section or else "Default". A relative value is resolved against the
		/// root folder. A missing file, section or entry, or any exception, yields an empty string.
		/// </summary>
		private static string GetPLCFolderFromIni()
		{
			string stResult = string.Empty;

			try
			{
				string stRepositoryLocationsFile = Path.Combine(Path.Combine(ComponentManager.Singleton.RootFolder, "Settings"), "RepositoryLocations.ini");
				if (AuthFile.Exists(stRepositoryLocationsFile))
				{
					IniFiles.IniFile iniFile = new IniFiles.IniFile();
					iniFile.Load(stRepositoryLocationsFile);
					IniFiles.IniSection iniSection = iniFile.ReadSection(APEnvironment.ProfileName);
					if (iniSection == null)
						iniSection = iniFile.ReadSection("Default");

					if (iniSection != null)
					{
						IniFiles.IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry("GatewayPLC");
						if (iniSectionEntry != null)
						{
							stResult = iniSectionEntry.GetValue();
							if (!Path.IsPathRooted(stResult))
							{
                                stResult = Path.GetFullPath(Path.Combine(ComponentManager.Singleton.RootFolder, stResult));
							}
						}
					}
				}

			}
			catch
			{
			}

			return stResult;
		}

		/// <summary>
		/// Expands tokens one at a time until a pass changes nothing. A value that itself contains
		/// %NAME% is expanded on the next pass.
		/// </summary>
		internal static string ExpandEnvironmentVariables(string stPath)
		{
			while (ExpandOneEnvironmentVariable(ref stPath)) ;
			return stPath;
		}

		/// <summary>
		/// Enumerates all users except the Common user.
		/// </summary>
		/// <returns></returns>
		internal static string[] EnumerateUsers()
		{
			// Lists the folder names beside the current user's profile folder that contain the
			// same application-data subpath as the current user. When no parent folder exists or
			// the subpath cannot be cut, the result is just the upper-cased current user name.
			if (s_stUsers == null)
			{
				List<string> userList = new List<string>();

				string stApplicationData = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
                string stUserProfile = Environment.GetFolderPath( Environment.SpecialFolder.UserProfile );
				string stUserName = Environment.UserName.ToUpperInvariant();
				DirectoryInfo diUserProfile = new DirectoryInfo(stUserProfile);
				DirectoryInfo diParent = diUserProfile.Parent;
				if (diParent == null)
				{
					// We found no parent directory, hence we can't determine other users.
					s_stUsers = new string[] { stUserName };
					return s_stUsers;
				}

				string stRelativePath = string.Empty;
				try
				{
                    // Cuts the profile prefix off the application data folder, e.g.
                    // "C:\Users\A\AppData\Roaming" minus "C:\Users\A" gives "AppData\Roaming".
                    // Remove throws when the application data path is shorter, which the catch
                    // turns into the single-user result.
                    stRelativePath = stApplicationData.Remove(0, stUserProfile.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				}
				catch
				{
					s_stUsers = new string[] { stUserName };
					return s_stUsers;
				}

				// Each sibling folder counts as a user only if it has the same relative
				// application-data folder; for example, C:\Users\B counts if
				// C:\Users\B\AppData\Roaming exists.
				foreach (DirectoryInfo diUser in diParent.GetDirectories())
				{
					string stUserProfilePath = diUser.Name;

					if (Directory.Exists(Path.Combine(diUser.FullName, stRelativePath)))
						userList.Add(stUserProfilePath);
				}

				s_stUsers = userList.ToArray();
			}

			return s_stUsers;
		}

		/// <summary>
		/// Resolves the plug-in's dependencies and copies each resolvable one into the item's
		/// folder (x64 subfolder in a 64-bit process), together with its related files.
		/// Unresolvable ones become error messages. Resolution failures are rethrown for bad images
		/// or when opening a package, and otherwise turn into one error with no copying. The
		/// message list is shown at the end.
		/// </summary>
		internal static void CheckAssemblyReferences( object instance, string assembly, bool bClearMessages, bool bDuringOpenPackage )
		{
			if ( bClearMessages )
				Messages.Clear();

			ICollection<string> outIV;
			ICollection<PELTELOR.ElreVia.Core.Components.ComponentManager.ReferencedAssembly> referencedAssemblies = null;
			
			try
			{
				referencedAssemblies = ComponentManager.Singleton.ResolvePluginDependencies( assembly, out outIV );
			}
			catch ( FileIsNotAPlugInException e )
			{
				// A BadImageFormatException reason means the file is no usable assembly, so this
				// case propagates in every mode.
				if ( e.Reason is BadImageFormatException )
					throw;

				if ( bDuringOpenPackage )
					throw e;

                // Outside package opening the failure is only reported; referencedAssemblies stays
                // null and the copy loop is skipped.
                Messages.AddMessage(Severity.Error, e.Message);
			}

			if ( referencedAssemblies != null )
			{
				// create here the directory og the currently handled assembly (SourcePath + Location of assembly).
                string stBasePath = Manager.PackageDesignerViewPresenter.GetItemPath(instance);

				// 64-bit processes keep their copies in a separate "x64" subfolder of the item
				// path.
				if ( ComponentManager.Singleton.Is64BitProcess )
					stBasePath = System.IO.Path.Combine( stBasePath, "x64" );

				foreach ( ComponentManager.ReferencedAssembly currentReferencedAssembly in referencedAssemblies )
				{
					// Only these three resolution types have a file to copy; every other type is
					// reported with its explanation.
					if ( currentReferencedAssembly.ResolutionType == ComponentManager.ReferencedAssembly.AssemblyResolutionType.DashmanifestAssembly
						|| currentReferencedAssembly.ResolutionType == ComponentManager.ReferencedAssembly.AssemblyResolutionType.DotnetAssembly
						|| currentReferencedAssembly.ResolutionType == ComponentManager.ReferencedAssembly.AssemblyResolutionType.Assembly)
					{
						string stAssemblyFilePath = null;

						if (!Directory.Exists(stBasePath))
						{
							Directory.CreateDirectory(stBasePath);
						}
						if (Directory.Exists(stBasePath))
						{
							string stVersionPath = null;
							FileInfo currentReferencedAssemblyFileInfo = new FileInfo(
								currentReferencedAssembly.Location );
							Version version;
							if (Version.TryParse(currentReferencedAssemblyFileInfo.Directory.Name, out version))
							{
								// keep the name and version folders of the assembly
								stVersionPath = Path.Combine(stBasePath, currentReferencedAssemblyFileInfo.Directory.Parent.Name);
								DirectoryOperation.CreateDirectory(stVersionPath);
								stVersionPath = Path.Combine(stVersionPath, currentReferencedAssemblyFileInfo.Directory.Name);
								DirectoryOperation.CreateDirectory(stVersionPath);
							}
							stAssemblyFilePath = Path.Combine(string.IsNullOrEmpty(stVersionPath) ? stBasePath : stVersionPath, currentReferencedAssemblyFileInfo.Name);

							try
							{
								// Copying is skipped when source and target resolve to the same
								// full path, since a file cannot be overwritten with itself; copy
								// errors are ignored.
								if (!string.Equals(Path.GetFullPath(currentReferencedAssembly.Location), Path.GetFullPath(stAssemblyFilePath), StringComparison.Ordinal))
								{
									DirectoryOperation.FileCopy(
										currentReferencedAssembly.Location,
										stAssemblyFilePath,
										true);
								}
							}
							catch(Exception)
							{
							}
						}

						if ( currentReferencedAssembly.RelatedFiles != null
							&& currentReferencedAssembly.RelatedFiles.Count > 0 )
						{
							// there are related file to the handled assembly
                            DirectoryInfo di=new FileInfo(stAssemblyFilePath).Directory;
							foreach ( ComponentManager.RelatedFile relatedFile in currentReferencedAssembly.RelatedFiles )
							{
								// RelPath is split on backslashes. Every part but the last is
								// created as a folder under the assembly's target folder, and the
								// last is the file. For example, "res\de\Foo.resources.dll"
								// creates res and res\de, then copies the file there.
								string[] folders = relatedFile.RelPath.Split( '\\' );
								if ( folders != null)
								{
									string stDirectory = null;
									for ( int i = 0; i < folders.Length; i++ )
									{
										if ( i + 1 == folders.Length )
										{
                                            // Copy the file
                                            stAssemblyFilePath = Path.Combine(!string.IsNullOrEmpty(stDirectory) ? stDirectory : di.FullName, folders[i]);
											try
											{
												string stSource = System.IO.Path.Combine(new System.IO.FileInfo(currentReferencedAssembly.Location).Directory.FullName, relatedFile.RelPath);
												if (!String.Equals(Path.GetFullPath(stSource), Path.GetFullPath(stAssemblyFilePath), StringComparison.Ordinal))
												{
													DirectoryOperation.FileCopy(
														stSource,
														stAssemblyFilePath,
														true);
												}
											}
											catch (Exception)
											{
											}
										}
										else
										{
                                            // Each intermediate part nests under the previous one,
                                            // starting from the folder of the copied assembly.
                                            stDirectory = System.IO.Path.Combine(!string.IsNullOrEmpty(stDirectory) ? stDirectory : di.FullName, folders[i]);
                                            DirectoryOperation.CreateDirectory(stDirectory);
										}
									}
								}
							}
                        }
					}
					else
					{
                        // The message names the plug-in file and carries the resolver's
                        // explanation for the dependency it could not resolve.
                        Messages.AddMessage(Severity.Error, new FileInfo(assembly).Name + ": " + currentReferencedAssembly.Explanation);
					}
				}
			}

			Messages.ShowMessages();
		}

		/// <summary>
		/// Removes every digit. The first pattern drops runs of two or more, the second any single
		/// ones left, so "V3.5.10" becomes "V3.5." and then "V..".
		/// </summary>
		internal static string ReplaceNumbers(string stText)
		{
			const string standardNumbers = @"\d{2,}";

			string res = Regex.Replace(stText, standardNumbers, "");
			res = Regex.Replace(res, @"\d", "");

			return res;
		}

		/// <summary>
		/// Asks CheckAccess for the Write rights only; ExecuteAccess below asks for ReadAndExecute
		/// only.
		/// </summary>
		internal static bool WriteAccess( string path )
		{
			return CheckAccess( path, true, false );
		}

		internal static bool ExecuteAccess( string path )
		{
			return CheckAccess( path, false, true );
		}

		/// <summary>
		/// Reads the explicit and inherited ACL rules of the file or folder and keeps those for the
		/// current user or one of their groups. Any such Deny rule covering all requested rights
		/// gives false, and otherwise a matching Allow rule is required. A path that does not exist
		/// is judged by its nearest existing parent, and a path with no parent gives false.
		/// </summary>
		private static bool CheckAccess( string path, bool write, bool execute )
		{
			AuthorizationRuleCollection rules;
			if (AuthFile.Exists(path))
			{
				rules = File.GetAccessControl(path).GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
			}
			else if (Directory.Exists(path))
			{
				rules = Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
			}
			else
			{
				rules = null;
			}

			if (rules != null)
			{
				var groups = System.Security.Principal.WindowsIdentity.GetCurrent().Groups;
				string currentUser = System.Security.Principal.WindowsIdentity.GetCurrent().User.Value;
				FileSystemRights rights = 0;
				if (write)
				{
					rights |= FileSystemRights.Write;
				}
				if (execute)
				{
					rights |= FileSystemRights.ReadAndExecute;
				}

				// A rule counts only if it covers every requested bit. Deny is checked first, so
				// it wins over any Allow.
				bool deny = rules.OfType<FileSystemAccessRule>().Any(r => (groups.Contains(r.IdentityReference) || r.IdentityReference.Value == currentUser) && r.AccessControlType == AccessControlType.Deny && ((r.FileSystemRights & rights) == rights));
				if (deny)
				{
					return false;
				}

				bool allow = rules.OfType<FileSystemAccessRule>().Any(r => (groups.Contains(r.IdentityReference) || r.IdentityReference.Value == currentUser) && r.AccessControlType == AccessControlType.Allow && ((r.FileSystemRights & rights) == rights));
				if (!allow)
				{
					return false;
				}

				return true;
			}
			else
			{
				// For example, a not-yet-created C:\a\new.txt is judged by C:\a. At a root such as
				// C:\, GetDirectoryName returns null, which gives false.
				string stParent = Path.GetDirectoryName(path);
				return !string.IsNullOrEmpty(stParent) && CheckAccess(stParent, write, execute);
			}
		}

		#endregion methods

	}
	#endregion Common

	#region FrameConfigurationCache

	/// <summary>
	/// Caches the IMenuConfiguration for a profile and user.
	/// </summary>
	class FrameConfigurationCache
	{

		#region ProfileAndUser

		/// <summary>
		/// Value key for the per-user caches: two instances with equal Profile and User strings
		/// select the same dictionary entry, and either string may be null.
		/// </summary>
		private class ProfileAndUser
		{

			#region method

			internal ProfileAndUser( string stProfile, string stUser )
			{
				this.Profile = stProfile;
				this.User = stUser;
			}

			public override bool Equals(object obj)
			{
				ProfileAndUser other = obj as ProfileAndUser;
				return other != null
					&& this.Profile == other.Profile 
					&& this.User == other.User;
			}

			/// <summary>
			/// XORs the type name's hash with the hashes of the non-null fields, so equal pairs
			/// always hash alike, as Dictionary requires.
			/// </summary>
			public override int GetHashCode()
			{
				int iResult = this.GetType().FullName.GetHashCode();
				if (this.Profile != null) iResult ^= this.Profile.GetHashCode();
				if (this.User != null) iResult ^= this.User.GetHashCode();
				return iResult;
			}

			public override string ToString()
			{
				return string.Format("Profile={0}; User={1}", this.Profile, this.User);
			}

			#endregion method

			internal readonly string Profile;
			internal readonly string User;

		}
		#endregion ProfileAndUser

		#region properties

		internal IFrameConfiguration FrameConfiguration
		{
			get; 
			private set; 
		}

		#endregion properties

		/// <summary>
		/// Wraps the store that loads and saves configurations; a null store is rejected here, so
		/// the cache methods can call it without checks.
		/// </summary>
		internal FrameConfigurationCache( IFrameConfiguration frameConfiguration )
		{
			if ( frameConfiguration == null )
				throw new ArgumentNullException( "frameConfiguration" );

			this.FrameConfiguration = frameConfiguration;
		}

		/// <summary>
		/// Returns the cached configuration for the pair, or loads and caches it. A null load
		/// result is stored but looks like a miss, so the store is asked again on every call.
		/// </summary>
		internal IMenuConfiguration LoadMenuConfiguration( string stProfile, string stUser )
		{
			ProfileAndUser profileAndUser = new ProfileAndUser(stProfile, stUser);
			IMenuConfiguration result;
			this._menuConfigurations.TryGetValue(profileAndUser, out result);
			if (result == null)
			{
				result = this.FrameConfiguration.LoadMenuConfiguration(stProfile, stUser);
				this._menuConfigurations[profileAndUser] = result;
			}
			return result;
		}
		/// <summary>
		/// Writes the cached configuration back and evicts it, so the next load reads fresh from
		/// the store. Without a prior load, nothing is saved.
		/// </summary>
		internal void SaveMenuConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser profileAndUser = new ProfileAndUser(stProfile, stUser);
			IMenuConfiguration result;
			this._menuConfigurations.TryGetValue(profileAndUser, out result);
			if (result != null)
			{
				this.FrameConfiguration.SaveMenuConfiguration(stProfile, stUser, result);
				this._menuConfigurations.Remove(profileAndUser);
			}
		}
		private Dictionary<ProfileAndUser, IMenuConfiguration> _menuConfigurations = new Dictionary<ProfileAndUser, IMenuConfiguration>();

		internal IToolbarConfiguration LoadToolbarConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser profileAndUser = new ProfileAndUser(stProfile, stUser);
			IToolbarConfiguration result;
			this._toolbarConfigurations.TryGetValue(profileAndUser, out result);
			if (result == null)
			{
				result = this.FrameConfiguration.LoadToolbarConfiguration(stProfile, stUser);
				this._toolbarConfigurations[profileAndUser] = result;
			}
			return result;
		}
		internal void SaveToolbarConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser profileAndUser = new ProfileAndUser(stProfile, stUser);
			IToolbarConfiguration result;
			this._toolbarConfigurations.TryGetValue(profileAndUser, out result);
			if (result != null)
			{
				this.FrameConfiguration.SaveToolbarConfiguration(stProfile, stUser, result);
				this._toolbarConfigurations.Remove(profileAndUser);
			}
		}
		private Dictionary<ProfileAndUser, IToolbarConfiguration> _toolbarConfigurations = new Dictionary<ProfileAndUser, IToolbarConfiguration>();

		internal IShortcutConfiguration LoadShortcutConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser profileAndUser = new ProfileAndUser(stProfile, stUser);
			IShortcutConfiguration result;
			this._shortcutConfigurations.TryGetValue(profileAndUser, out result);
			if (result == null)
			{
				result = this.FrameConfiguration.LoadShortcutConfiguration(stProfile, stUser);
				this._shortcutConfigurations[profileAndUser] = result;
			}
			return result;
		}
		internal void SaveShortcutConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser profileAndUser = new ProfileAndUser(stProfile, stUser);
			IShortcutConfiguration result;
			this._shortcutConfigurations.TryGetValue(profileAndUser, out result);
			if (result != null)
			{
				this.FrameConfiguration.SaveShortcutConfiguration(stProfile, stUser, result);
				this._shortcutConfigurations.Remove(profileAndUser);
			}
		}
		private Dictionary<ProfileAndUser, IShortcutConfiguration> _shortcutConfigurations = new Dictionary<ProfileAndUser, IShortcutConfiguration>();

		/// <summary>
		/// Keyed by the profile string alone; a null profile makes the Dictionary lookup throw
		/// ArgumentNullException.
		/// </summary>
		internal IViewStartupConfiguration LoadViewStartupConfiguration(string stProfile)
		{
			IViewStartupConfiguration result;
			this._viewStartupConfigurations.TryGetValue(stProfile, out result);
			if (result == null)
			{
				result = this.FrameConfiguration.LoadViewStartupConfiguration(stProfile);
				this._viewStartupConfigurations[stProfile] = result;
			}
			return result;
		}
		internal void SaveViewStartupConfiguration(string stProfile)
		{
			IViewStartupConfiguration result;
			this._viewStartupConfigurations.TryGetValue(stProfile, out result);
			if (result != null)
			{
				this.FrameConfiguration.SaveViewStartupConfiguration(stProfile, result);
				this._viewStartupConfigurations.Remove(stProfile);
			}
		}
		private Dictionary<string, IViewStartupConfiguration> _viewStartupConfigurations = new Dictionary<string, IViewStartupConfiguration>();

	}
	#endregion FrameConfigurationCache
 
}
