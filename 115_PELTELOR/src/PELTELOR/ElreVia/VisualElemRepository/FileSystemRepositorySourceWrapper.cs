/*
 * Stages element installs and uninstalls per visualization profile in memory and later writes
 * them, together with profile folders and a root format info file, into a repository root folder
 * on disk. InstallElement and UninstallElement only record changes in per-profile dictionaries;
 * Update turns those schedules into new RepositoryProfile objects, writes each through a profile
 * wrapper and then clears the schedules. Disk changes in Update and in the duplicate, delete and
 * read-profile methods run through a local UndoManager, whose RestoreState is called before an
 * exception is rethrown. ReadStructural and ReadStructuralExtension fill the preloaded profile and
 * extension lists by scanning the profiles and extensions folders, while ReadProfile loads one
 * profile's content on demand.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Provides basic Write access to ProfileWrapper objects for writing
    /// the structural informations of profiles to the filesystem.
    /// </summary>
    public class FileSystemRepositorySourceWrapper
    {
        // Internal methods for implementation
        #region Internal methods for implementation.
        internal const string PROFILES_ROOT_FOLDER = "profiles";
        /// <summary>
        /// Together with PROFILES_ROOT_FOLDER this names the two subfolders of the repository root:
        /// profiles live at root/profiles/&lt;name&gt;, extensions at
        /// root/extensions/&lt;company&gt;/&lt;name&gt;/&lt;version&gt;.
        /// </summary>
        internal const string EXTENSIONS_ROOT_FOLDER = "extensions";

        /// <summary>
        /// Only the presence of a file named "repositoryinfo" in the root counts; its content is
        /// not read. The result backs ContainsLegacyRepositoryContent after a non-legacy scan.
        /// </summary>
        private bool CheckForLegacy ()
        {
            return AuthFile.Exists(RepositoryRelativePath("repositoryinfo"));
        }

        // Derives all changed profiles from underlying (potential unassigned) changes, 
        // still not put to the real file system.
        private RepositoryProfile[] DeriveNewProfiles
            (RepositoryProfile forcedUpdateProfile, UndoManager undoMan)
        {
            Debug.Assert(undoMan != null);

            // The dictionary serves as a set, so a profile with both installs and uninstalls is
            // derived only once; its values are never used.
            Dictionary<RepositoryProfile, object> setOfRepositoryProfiles = 
                new Dictionary<RepositoryProfile, object>();
            foreach (ChangeInstallationInformation info in _dictElemsToInstallByProfile.Values)
            {
                setOfRepositoryProfiles[info.Profile] = null;
            }
            foreach (ChangeInstallationInformation info in _dictElemsToUninstallByProfile.Values)
            {
                setOfRepositoryProfiles[info.Profile] = null;
            }
            // The forced profile is derived even when nothing is scheduled for it, which lets
            // Update rewrite a profile without any element changes.
            if (forcedUpdateProfile != null && !setOfRepositoryProfiles.ContainsKey(forcedUpdateProfile))
            {
                setOfRepositoryProfiles[forcedUpdateProfile] = null;
            }

            List<RepositoryProfile> listNew = new List<RepositoryProfile>();
            foreach (RepositoryProfile profile in setOfRepositoryProfiles.Keys)
            {
                // One derived duplicate per distinct profile; with empty schedules and no forced
                // profile the result is an empty array, and Update then writes nothing.
                listNew.Add(DeriveChangedProfile(profile, undoMan));
            }

            return listNew.ToArray();
        }

        // Derives a new profile from the old profile. Uses the changed elements lists.
        private RepositoryProfile DeriveChangedProfile(RepositoryProfile profile, UndoManager undoMan)
        {
            Debug.Assert(profile != null);
            Debug.Assert(undoMan != null);

            // Elements are keyed by type name with the default ordinal, case-sensitive comparer,
            // so the schedules below remove or replace entries by exact type name.
            Dictionary<string, IVisualElementIdentification> elements = new Dictionary<string, IVisualElementIdentification>();
            foreach (IVisualElementIdentification el in profile.Content.Elements) 
                elements[el.TypeName] = el;

            // Removals are applied before additions, so an element both uninstalled and installed
            // in one batch ends up installed. Example: content A, B; uninstall B, install C gives
            // A, C; uninstall A and install A again keeps the A from the install list.
            ChangeInstallationInformation removeChanges;
            if (_dictElemsToUninstallByProfile.TryGetValue(profile._Profile, out removeChanges)) 
            {
                foreach (IVisualElementIdentification ident in removeChanges.Elements)
                {
                    elements.Remove(ident.TypeName);
                }
            }

            ChangeInstallationInformation addChanges;
            if (_dictElemsToInstallByProfile.TryGetValue(profile._Profile, out addChanges))
            {
                foreach (IVisualElementIdentification ident in addChanges.Elements)
                {
                    elements[ident.TypeName] = ident;
                }
            }

            // The returned profile is a duplicate; its element list is set by an action handed to
            // the undo manager together with the old elements, so Update's RestoreState in its
            // catch covers this step.
            RepositoryProfile result = profile.Duplicate();
            IVisualElementIdentification[] newElements = new IVisualElementIdentification[elements.Count];
            elements.Values.CopyTo(newElements, 0);
            undoMan.DoAction(new AssignElementsToContentAction(result._Content, profile._Content, newElements, profile.Content.Elements));

            // Inputs are recomputed only after the element set is final, since they are built from
            // the inputs of the new elements.
            DeriveElementInputs(result);

            return result;
        }

        private void DeriveElementInputs(RepositoryProfile profile)
        {
            // Inputs are merged case-insensitively by type name; when two elements offer "Color"
            // and "color", only the one seen last stays.
            Dictionary<string, IVisualElementInputInformation> dictInputs = new Dictionary<string, IVisualElementInputInformation>(StringComparer.OrdinalIgnoreCase);
            foreach (IVisualElementIdentification ident in profile.Content.Elements)
            {
                foreach (IVisualElementInputInformation input in ident.AvailableInputs)
                    dictInputs[input.TypeName] = input;
            }
            IVisualElementInputInformation[] lstInputs = new IVisualElementInputInformation[dictInputs.Count];
            dictInputs.Values.CopyTo(lstInputs, 0);
            profile._Content.Inputs = lstInputs;
            // Every element receives the whole merged input array; the cast requires each element
            // in the content to be a VisualElementIdentification, otherwise it throws
            // InvalidCastException.
            foreach (IVisualElementIdentification ident in profile.Content.Elements)
            {
                ((VisualElementIdentification)ident).AssignInputs(profile.Content.Inputs);
            }
        }

        /// <summary>
        /// The internal element installation schedule uses here name duplication checking.
        /// </summary>
        private bool ContainsElementType(RepositoryProfile profile, string stType, string stSourceLib)
        {
            // A clash needs a type name equal ignoring case and a different installation library,
            // with library names compared ordinally and case-sensitively. Example: "Button"
            // installed from library X; installing "button" from Y returns true, installing
            // "Button" again from X returns false.
            foreach (IVisualElementIdentification ident in  profile.Content.Elements)
            {
                string stLib = ident.InstallationLibrary;
                if (stSourceLib != stLib &&
                    string.Compare(stType, ident.TypeName, StringComparison.OrdinalIgnoreCase) == 0) return true;
            }

            // Pending installs of the same batch are checked as well, so two libraries cannot both
            // schedule one type name before Update runs; pending uninstalls are not consulted
            // here.
            ChangeInstallationInformation addInfo;
            if (_dictElemsToInstallByProfile.TryGetValue((VisualizationProfile)profile.Profile, out addInfo))
            {
                foreach (IVisualElementIdentification ident in addInfo.Elements)
                {
                    string stLib = ident.InstallationLibrary;
                    if (stSourceLib != stLib &&
                        string.Compare(stType, ident.TypeName, StringComparison.OrdinalIgnoreCase) == 0) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Path.Combine returns stFile unchanged when it is rooted; the read methods also call this
        /// with a profile folder as the root to reach that folder's interface version info file.
        /// </summary>
        private static string RepositoryRelativePath (string stRootFoler, string stFile)
        {
            return Path.Combine(stRootFoler, stFile);
        }

        private string RepositoryRelativePath(string stFile)
        {
            return RepositoryRelativePath(this._mySrc.RootFolder, stFile);
        }

        private string ProfilesRelativePath(string stRightPath)
        {
            return Path.Combine(RepositoryRelativePath(PROFILES_ROOT_FOLDER), stRightPath);
        }

        /// <summary>
        /// Builds root/extensions/&lt;Company&gt;/&lt;Name&gt;/&lt;Version&gt;, the same layout
        /// ReadStructuralExtension walks, so both must change together.
        /// </summary>
        private string ExtensionsRelativePath(IVisualizationExtension extension)
        {
            return Path.Combine(Path.Combine(Path.Combine(RepositoryRelativePath(EXTENSIONS_ROOT_FOLDER), extension.Company), extension.Name), extension.Version);
        }
        #endregion Internal methods for implementation.

        /// <summary>
        /// The legacy checker runs over the whole root; if it reports any message at all, the
        /// single LegacyProfile is left out of the preloaded list and no error is raised.
        /// </summary>
        private void ReadLegacy()
        {
            Debug.Assert(this._mySrc != null);

            List<string> consistencyResult = new List<string>();
            FileSystemRepositoryProfileConsistencyChecker chkLegacy =
                new FileSystemRepositoryProfileConsistencyChecker(this._mySrc.Name, true, false, true);
            chkLegacy.CheckConsistency(this._mySrc.RootFolder, consistencyResult, true);
            if (consistencyResult.Count > 0)
            {
                // Don't add a not consistent profile to the preloaded profile list.
                return;
            }
            this._profiles.Add(new LegacyProfile(this._mySrc));
        }

        /// <summary>
        /// Directory.GetDirectories throws DirectoryNotFoundException when the profiles folder is
        /// missing; unlike GetExtensionCompanies there is no existence check, so callers see that
        /// exception.
        /// </summary>
        private static string[] GetProfileFolders(string stRootFolder)
        {
            return Directory.GetDirectories(RepositoryRelativePath(stRootFolder, PROFILES_ROOT_FOLDER));
        }

        /// <summary>
        /// Returns null rather than an empty array when there is no extensions folder;
        /// ReadStructuralExtension checks for null before iterating.
        /// </summary>
        private static string[] GetExtensionCompanies(string stRootFolder)
        {
            string stExtesions = RepositoryRelativePath(stRootFolder, EXTENSIONS_ROOT_FOLDER);
            if (Directory.Exists(stExtesions))
                return Directory.GetDirectories(stExtesions);
            else
                return null;
        }

        private static string[] GetExtensionNames(string stRootFolder)
        {
            return Directory.GetDirectories(stRootFolder);
        }

        private static string[] GetExtensionVersions(string stRootFolder)
        {
            return Directory.GetDirectories(stRootFolder);
        }

        private string[] GetProfileFolders()
        {
            return GetProfileFolders(this._mySrc.RootFolder);
        }

        private string[] GetExtensionCompanies()
        {
            return GetExtensionCompanies(this._mySrc.RootFolder);
        }

        /// <summary>
        /// Reads three files from one profile folder: the timestamp as a decimal long (long.Parse
        /// throws FormatException on other text), the profileinfo object through the binary archive
        /// reader, and the folder's own format info. Any missing file or parse error propagates;
        /// the folder scans catch it and skip that folder.
        /// </summary>
        private void ReadProfileInformation
            (string stProfilePath, out long lTimeStamp, out VersionInfo vi, out ProfileInformation profileInfo)
        {
            string stTimestamp = AuthFile.ReadAllText
                (Path.Combine(stProfilePath, TIMESTAMP_FILENAME), ENCODING);
            lTimeStamp = long.Parse(stTimestamp);

            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            reader.Initialize(Path.Combine(stProfilePath, PROFILEINFO_FILENAME));
            profileInfo = (ProfileInformation)reader.Load();

            vi = new VersionInfo(Path.Combine(stProfilePath, FORMAT_INFO_FILENAME), ENCODING);
        }

        #region Class: ChangeInstallationInformation
        /// <summary>
        /// Pairs one profile with the elements scheduled for it in one direction; an instance sits
        /// in either the install or the uninstall dictionary, keyed by the VisualizationProfile
        /// behind Profile.
        /// </summary>
        private class ChangeInstallationInformation
        {
            private RepositoryProfile _profile;
            private List<IVisualElementIdentification> _elementsToWorkOn = new List<IVisualElementIdentification>();

            public ChangeInstallationInformation(RepositoryProfile profileToChange)
            {
                Debug.Assert(profileToChange != null);

                this._profile = profileToChange;
            }

            public ChangeInstallationInformation()
            {
            }

            public RepositoryProfile Profile
            {
                get { return this._profile; }
            }

            public List<IVisualElementIdentification> Elements
            {
                get { return this._elementsToWorkOn; }
            }
        }
        #endregion Class: ChangeInstallationInformation

        #region Fields and Properties
        /// <summary>
        /// formatinfo is read both at the repository root and in each profile folder; timestamp,
        /// profileinfo and interfaceversioninfo are read per profile folder.
        /// </summary>
        public const string FORMAT_INFO_FILENAME = "formatinfo";
        public const string TIMESTAMP_FILENAME = "timestamp";
        public const string PROFILEINFO_FILENAME = "profileinfo";
        public const string INTERFACEVERSIONINFO_FILENAME = "interfaceversioninfo";

        public static readonly Encoding ENCODING = Encoding.UTF8;

        /// <summary>
        /// The version Update writes into the root format info file; ReadStructural accepts major
        /// version 1 only, and CheckConsistency allows new profiles only when the minor version is
        /// above 0.
        /// </summary>
        public const int MAJOR_VERSION = 1;
        public const int MINOR_VERSION = 0;

        private RepositorySource _mySrc;
        private bool _bContainsLegacy;
        /// <summary>
        /// Filled by the public constructor from the source's preloaded lists and by the read
        /// methods; PreLoadedProfiles hands out this list itself, not a copy.
        /// </summary>
        private List<VisualizationProfile> _profiles = new List<VisualizationProfile>();
        private List<VisualizationProfile> _extensions = new List<VisualizationProfile>();

        /// <summary>
        /// Pending schedules for the next Update, keyed by profile; they are cleared only after an
        /// Update that succeeded and changed at least one profile.
        /// </summary>
        private Dictionary<VisualizationProfile, ChangeInstallationInformation> _dictElemsToInstallByProfile
            = new Dictionary<VisualizationProfile, ChangeInstallationInformation>();
        private Dictionary<VisualizationProfile, ChangeInstallationInformation> _dictElemsToUninstallByProfile
            = new Dictionary<VisualizationProfile, ChangeInstallationInformation>();
        private Dictionary<RepositoryProfile, IDynamicArrayInformation> _dictProfilesToChangedDynamicArrays
            = new Dictionary<RepositoryProfile, IDynamicArrayInformation>();

        /// <summary>
        /// Main library fixed for a profile by the first InstallElement of a batch; later installs
        /// must match it ignoring case, and Update prefers this name over one derived from the
        /// profile.
        /// </summary>
        private Dictionary<VisualizationProfile, string> _dictProfilesToMainLib
            = new Dictionary<VisualizationProfile, string>();

        /// <summary>
        /// Snapshot of the elements handled by the last successful Update with changes, refilled
        /// rather than accumulated across updates.
        /// </summary>
        private List<IVisualElementIdentification> _lstInstalledElements
            = new List<IVisualElementIdentification>();
        private List<IVisualElementIdentification> _lstUninstalledElements
            = new List<IVisualElementIdentification>();
        #endregion Fields and Properties

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="src">
        /// A <see cref="RepositorySource"/>
        /// </param>
        public FileSystemRepositorySourceWrapper(RepositorySource src)
        {
            Debug.Assert(src != null);
            this._mySrc = src;
            // The public constructor preloads profiles and extensions from the source; ForReading
            // builds an instance without them.
            this._profiles.AddRange(_mySrc.PreloadedProfiles());
            this._extensions.AddRange(_mySrc.PreloadedExtensions());
        }
        private FileSystemRepositorySourceWrapper()
        {
        }

        internal IVisualElementIdentification InstallElement
            (string stLibDisplayName,
            VisualizationProfile profile, ISignature signElement, string stMainElementLibrary, string[] stsLibsToLoad)
        {
            Debug.Assert(stMainElementLibrary != null, "stMainElementLibrary != null");

            // The first call per profile records its main library; a later call naming another one
            // throws AmbigousMainLibrariesException. Example: "LibA" then "liba" passes, "LibA"
            // then "LibB" throws. The name is recorded before the type check below, so it stays
            // recorded even when that check throws.
            string stMainsFromDict;
            if (_dictProfilesToMainLib.TryGetValue(profile, out stMainsFromDict))
            {
                if (!stMainsFromDict.Equals(stMainElementLibrary, StringComparison.OrdinalIgnoreCase))
                {
                    throw new AmbigousMainLibrariesException(stMainsFromDict, stMainElementLibrary);
                }
            }
            else
            {
                _dictProfilesToMainLib.Add(profile, stMainElementLibrary);
            }

            Debug.Assert(profile != null);
            RepositoryProfile repositoryProfile = profile.RepositoryProfileInternal;
            Debug.Assert(repositoryProfile.Profile == profile);
            VisualElementIdentification ident = new VisualElementIdentification(signElement, stLibDisplayName, stsLibsToLoad);
            ident.InstallationProfile = repositoryProfile;
            // A type name clash with another library throws before anything is scheduled, so the
            // install list holds only accepted elements.
            if (ContainsElementType(repositoryProfile, ident.TypeName, stLibDisplayName))
                throw new VisualElementRepositoryNoTwoSameElementTypesException(ident.TypeName);

            ChangeInstallationInformation info;
            if (!this._dictElemsToInstallByProfile.TryGetValue(profile, out info))
            {
                info = new ChangeInstallationInformation(repositoryProfile);
                this._dictElemsToInstallByProfile[profile] = info;
            }
            // Only the schedule changes here; nothing reaches disk until Update, and the returned
            // identification is the same object kept in the schedule.
            info.Elements.Add(ident);
            return ident;
        }

        /// <summary>
        /// Records the identification for removal without checking that the profile holds it;
        /// DeriveChangedProfile removes by type name, so a name not in the content changes nothing.
        /// </summary>
        internal void UninstallElement(VisualizationProfile profile, IVisualElementIdentification identification)
        {
            Debug.Assert(profile != null);
            RepositoryProfile repositoryProfile = profile.RepositoryProfileInternal;
            Debug.Assert(repositoryProfile.Profile == profile);

            ChangeInstallationInformation info;
            if (!this._dictElemsToUninstallByProfile.TryGetValue(profile, out info))
            {
                info = new ChangeInstallationInformation(repositoryProfile);
                this._dictElemsToUninstallByProfile[profile] = info;
            }
            info.Elements.Add(identification);
        }

        internal RepositoryProfile[] Update(PercentageLongRunningCallback callback, RepositoryProfile forcedUpdateProfile)
        {
            // One undo manager covers every step of this update: element assignment, folder
            // creation, each profile write and the format info file.
            UndoManager undoMan = new UndoManager();
            try
            {
                RepositoryProfile[] changedProfiles = DeriveNewProfiles(forcedUpdateProfile, undoMan);

                if (changedProfiles.Length > 0)
                {
                    // ProfilesRelativePath("") yields root/profiles; the folder is created only
                    // when at least one profile changed.
                    string stRepositoryPath = ProfilesRelativePath("");

                    if (!Directory.Exists(stRepositoryPath))
                    {
                        undoMan.DoAction(new CreateFolderAction(stRepositoryPath));
                    }
                    
                    foreach (RepositoryProfile profile in changedProfiles)
                    {
                        string stMainLib;
                        // Profiles not touched by InstallElement in this batch, such as those with
                        // only uninstalls or the forced profile, take their main library from the
                        // profile itself.
                        if (!this._dictProfilesToMainLib.TryGetValue(profile._Profile, out stMainLib))
                        {
                            stMainLib = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);
                        }


                        Debug.Assert(stMainLib != null, "stMainLib != null");

                        LibraryPlaceholderDefinitions placeholders = LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(stMainLib);

                        Debug.Assert(placeholders != null, "placeholders != null");

                        FileSystemRepositorySourceProfileWrapper write
                            = new FileSystemRepositorySourceProfileWrapper(_mySrc, profile);
           
                        // Computed from the main library name alone and passed through unchanged
                        // to the profile writer.
                        bool bBackconversionTo3520IsPossible = !ConversionApplicationGenerator.IsVisuElems_GE_3_5_2_0(stMainLib);

                        // Extensions are written with the main library's placeholders only and
                        // with their ProfilePathToLink; ordinary profiles first merge in
                        // placeholders built from their own new content and get an empty link.
                        if (profile.Profile is IVisualizationExtension)
                        {
                            write.Update(undoMan, callback, changedProfiles.Length,
                                placeholders, bBackconversionTo3520IsPossible, true, ((IVisualizationExtension)profile.Profile).ProfilePathToLink);
                        }
                        else
                        {
                            LibraryPlaceholderDefinitions addedPlaceholders
                                = new LibraryPlaceholderDefinitions(stMainLib, profile.Content);
                            placeholders.Merge(addedPlaceholders);
                            write.Update(undoMan, callback, changedProfiles.Length,
                               placeholders, bBackconversionTo3520IsPossible, false, string.Empty);
                        }
                    }

                    // The old format info file is deleted and a new one written with MAJOR_VERSION
                    // and MINOR_VERSION, both as actions of the undo manager rather than direct
                    // file calls.
                    if (AuthFile.Exists(RepositoryRelativePath(FORMAT_INFO_FILENAME)))
                    {
                        undoMan.DoAction(new DeleteFileAction(RepositoryRelativePath(FORMAT_INFO_FILENAME)));
                    }
                    undoMan.DoAction(new WriteFormatInfoFileAction
                        (RepositoryRelativePath(FORMAT_INFO_FILENAME), MAJOR_VERSION, MINOR_VERSION));

                    // The snapshots must be taken before the schedules are cleared; swapping these
                    // steps would leave InstalledElements and UninstalledElements empty.
                    CollectElementsFromDictionary(_lstInstalledElements, _dictElemsToInstallByProfile);
                    CollectElementsFromDictionary(_lstUninstalledElements, _dictElemsToUninstallByProfile);

                    this._dictElemsToInstallByProfile.Clear();
                    this._dictElemsToUninstallByProfile.Clear();
                    this._dictProfilesToMainLib.Clear();
                }

                // Returns the derived profiles; the array is empty when nothing was scheduled and
                // no profile was forced.
                return changedProfiles;
            }
            catch (Exception e)
            {
                // Actions done so far are restored and the exception rethrown; the schedules are
                // left untouched, so a later Update works on the same changes.
                Debug.WriteLine(e.Message);
                undoMan.RestoreState();
                throw;
            }
            finally 
            {
                // Runs on success and failure alike: the local undo manager is finished and, when
                // a primary project is open, that project's undo history is cleared.
                undoMan.Finish();
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle).Clear();
                }
            }
        }

        /// <summary>
        /// Collects all element ident. from a dictionary to a list.
        /// </summary>
        private static void CollectElementsFromDictionary
            (List<IVisualElementIdentification> idents, Dictionary<VisualizationProfile, ChangeInstallationInformation> dict)
        {
            Debug.Assert(dict != null);
            Debug.Assert(idents != null);

            // The target is cleared first, so it holds only the elements of the dictionary passed
            // in this call.
            idents.Clear();
            foreach (KeyValuePair<VisualizationProfile, ChangeInstallationInformation> pair in dict)
            {
                foreach (IVisualElementIdentification ident in pair.Value.Elements)
                {
                    idents.Add(ident);
                }
            }
        }

        internal void DestroyRepository()
        {
            // Deletes everything inside the root folder directly, not through an undo manager.
            FileUtilities.DeleteFolderContents(this._mySrc.RootFolder);
        }

        internal IVisualElementIdentification[] InstalledElements
        {
            // ToArray returns a new array on each call, so callers cannot change the stored
            // snapshot.
            get { return this._lstInstalledElements.ToArray(); }
        }

        internal IVisualElementIdentification[] UninstalledElements
        {
            get { return this._lstUninstalledElements.ToArray(); }
        }

        /// <summary>
        /// Reads the structural informations about a ProfileWrapper.
        /// </summary>
        /// <see cref="IVisualElementRepository.AddSource"/>
        public void ReadStructural()
        {
            // Decision order: a legacy-only format info reads the single legacy profile if the
            // root exists; any major version other than 1 loads nothing and reports nothing;
            // otherwise each profile folder is read.
            VersionInfo fi = new VersionInfo(RepositoryRelativePath(FORMAT_INFO_FILENAME), ENCODING);
            if (fi.LegacyOnly)
            {
                if (!Directory.Exists(this._mySrc.RootFolder))
                {
                    return;
                }
                ReadLegacy();
            }
            else
            {
                if (fi.MajorVersion != 1)
                {
                    return;
                }

                // GetProfileFolders is outside the try, so a missing profiles folder throws out of
                // this method, while errors inside one profile folder only skip that folder.
                foreach (string stProfilePath in GetProfileFolders())
                {
                    string stName = Path.GetFileName(stProfilePath);
                    try
                    {
                        long lDate;
                        ProfileInformation profileInfo;
                        VersionInfo vi;
                        ReadProfileInformation(stProfilePath, out lDate, out vi, out profileInfo);

                        // Only profiles whose own format major version is 3 or lower are loaded;
                        // others are skipped silently. Their interface version info is read from
                        // the profile folder before the profile object is built.
                        if (vi.MajorVersion <= 3)
                        {
                            profileInfo.InterfaceVersionInfo = new VersionInfo(RepositoryRelativePath(stProfilePath, INTERFACEVERSIONINFO_FILENAME), ENCODING);
                            _profiles.Add(new VisualizationProfile(stName, this._mySrc, profileInfo));
                        }
                    }
                    catch
                    {
                    }
                }
                // Set only in the non-legacy branch, so after a legacy-only read
                // ContainsLegacyRepositoryContent stays false.
                _bContainsLegacy = CheckForLegacy();
            }
        }

        /// <summary>
        /// Reads the structural informations about a ProfileWrapper.
        /// </summary>
        /// <see cref="IVisualElementRepository.AddSource"/>
        public void ReadStructuralExtension()
        {
            // Same checks as ReadStructural; in the legacy branch ReadLegacy adds to the profile
            // list, not to the extensions list.
            VersionInfo fi = new VersionInfo(RepositoryRelativePath(FORMAT_INFO_FILENAME), ENCODING);
            if (fi.LegacyOnly)
            {
                if (!Directory.Exists(this._mySrc.RootFolder))
                {
                    return;
                }
                ReadLegacy();
            }
            else
            {
                if (fi.MajorVersion != 1)
                {
                    return;
                }

                // Walks root/extensions/<company>/<name>/<version>; the three folder names become
                // company, extension name and profile name. Only reading one version folder is
                // inside the try, so listing errors at company or name level propagate.
                string[] stExtensionCompanies = GetExtensionCompanies();
                if (stExtensionCompanies != null)
                {
                    foreach (string stCompanyPath in stExtensionCompanies)
                    {
                        string stCompanyName = Path.GetFileName(stCompanyPath);
                        foreach (string stExtensionNamePath in GetExtensionNames(stCompanyPath))
                        {
                            string[] stExtensionVersions = GetExtensionVersions(stExtensionNamePath);
                            string stExtensionName = Path.GetFileName(stExtensionNamePath);
                            foreach (string stVersion in stExtensionVersions)
                            {
                                try
                                {
                                    string stProfileName = Path.GetFileName(stVersion);
                                    long lDate;
                                    ProfileInformation profileInfo;
                                    VersionInfo vi;
                                    ReadProfileInformation(stVersion, out lDate, out vi, out profileInfo);

                                    if (vi.MajorVersion <= 3)
                                    {
                                        profileInfo.InterfaceVersionInfo = new VersionInfo(RepositoryRelativePath(stVersion, INTERFACEVERSIONINFO_FILENAME), ENCODING);
                                        _extensions.Add(new VisualizationExtension(stCompanyName, stExtensionName, stProfileName, this._mySrc, profileInfo));
                                    }

                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                _bContainsLegacy = CheckForLegacy();
            }
        }

        internal RepositoryProfile ReadProfile
            (VisualizationProfile profile, bool bLoadVisuProfileInformation)
        {
            Debug.Assert(profile != null);

            // The freshly read profile information is assigned as an undoable action, which
            // RestoreState in the catch reverts when reading the content below fails.
            UndoManager undoMan = new UndoManager();
            try
            {
                if (bLoadVisuProfileInformation)
                {
                    long date;
                    ProfileInformation profileInfo;
                    VersionInfo version = null;
                    string profilePath = string.Empty;

                    // Extensions are located by company, name and version; ordinary profiles by
                    // name under the profiles folder.
                    if (profile is IVisualizationExtension)
                    {
                        profilePath = ExtensionsRelativePath((IVisualizationExtension)profile);
                    }
                    else
                    {
                        profilePath = ProfilesRelativePath(profile.Name);
                    }
                    ReadProfileInformation(profilePath, out date, out version, out profileInfo);

                    // For a format major version above 3 the information is still assigned, only
                    // without interface version info, whereas the folder scans skip such profiles.
                    if (version.MajorVersion <= 3)
                    {
                        profileInfo.InterfaceVersionInfo = new VersionInfo(RepositoryRelativePath(profilePath, INTERFACEVERSIONINFO_FILENAME), ENCODING);
                    }
                    undoMan.DoAction(new AssignProfileInformationAction(profile, profileInfo));
                }

                RepositoryContent result
                    = FileSystemRepositorySourceProfileWrapper.ForReading(_mySrc, profile).ReadRepositoryProfile();

                // The content comes from a separate reading wrapper over the same source; pairing
                // it with profile yields the RepositoryProfile callers work with.
                return new RepositoryProfile(profile, result);
            }
            catch
            {
                undoMan.RestoreState();
                throw;
            }
            finally 
            {
                undoMan.Finish(); 
            }
        }

        public static FileSystemRepositorySourceWrapper ForReading(RepositorySource src)
        {
            // The instance gets no preloaded profiles or extensions; its lists fill only when a
            // read method runs.
            if (src == null)
                throw new ArgumentNullException("src");
            FileSystemRepositorySourceWrapper result = new FileSystemRepositorySourceWrapper();
            result._mySrc = src;
            return result;
        }

        /// <summary>
        /// Tells if the visualization repository contains legacy visu element installations.
        /// </summary>
        public bool ContainsLegacyRepositoryContent
        {
            // False until ReadStructural or ReadStructuralExtension runs its non-legacy branch.
            get { return _bContainsLegacy; }
        }

        internal ICollection<VisualizationProfile> PreLoadedProfiles
        {
            // Returns the live list, so additions made through it show up in later reads of this
            // property.
            get { return _profiles; }
        }

        internal ICollection<VisualizationProfile> PreLoadedExtensions
        {
            get { return _extensions; }
        }

        internal static bool CheckConsistency(string stRootfolder, string stReposName,
            bool mentionUnknownNewProfileVersions, out string[] messages)
        {
            Debug.Assert(stRootfolder != null);
            Debug.Assert(stReposName != null);

            // Checks in order: a missing root gives one message; a root with no files and no
            // folders counts as consistent; a legacy-only root gets the legacy checker; a major
            // version other than MAJOR_VERSION gives one message; otherwise the root and then each
            // profile folder are checked.
            List<string> result = new List<string>();
            if (!Directory.Exists(stRootfolder))
            {
                result.Add(string.Format(Strings.Consistency_RootfolderNotExisting, stReposName));
            }
            else if (Directory.GetFiles(stRootfolder).Length > 0 || Directory.GetDirectories(stRootfolder).Length > 0)
            {
                VersionInfo info = new VersionInfo(RepositoryRelativePath(stRootfolder, FORMAT_INFO_FILENAME), ENCODING);
                if (info.LegacyOnly)
                {
                    FileSystemRepositoryProfileConsistencyChecker check
                        = new FileSystemRepositoryProfileConsistencyChecker(stReposName, true, false, true);
                    check.CheckConsistency(stRootfolder, result, false);
                }
                else if (info.MajorVersion != MAJOR_VERSION)
                {
                    result.Add(string.Format(Strings.Consistency_IncompatibleVersion, stReposName));
                }
                else
                {
                    FileSystemRepositoryProfileConsistencyChecker check
                        = new FileSystemRepositoryProfileConsistencyChecker(stReposName, true, true, true);
                    check.CheckConsistency(stRootfolder, result, false);

                    // New profile versions are allowed only when the root minor version exceeds 0.
                    // Example: format info 1.0, as Update writes it, gives false; 1.1 gives true.
                    bool bNewProfilesAllowed = info.MinorVersion > 0;
                    // A non-empty root without a profiles folder makes GetProfileFolders throw
                    // here instead of adding a message.
                    foreach (string stFolder in GetProfileFolders(stRootfolder))
                    {
                        string stProfileName = Path.GetFileName(stFolder);
                        FileSystemRepositoryProfileConsistencyChecker profileCheck
                            = new FileSystemRepositoryProfileConsistencyChecker(
                                stReposName, stProfileName, bNewProfilesAllowed, mentionUnknownNewProfileVersions);
                        profileCheck.CheckConsistency(stFolder, result, false);
                    }
                }
            }

            // messages is set on every path, and the result is true exactly when no check added a
            // message.
            messages = result.ToArray();
            return messages.Length == 0;
        }

        internal void DuplicateProfile
            (string stOldProfile, VisualizationProfile profileDest)
        {
            Debug.Assert(stOldProfile != null);
            Debug.Assert(profileDest != null);

            UndoManager undoMan = new UndoManager();
            try
            {
                string stOldPath = ProfilesRelativePath(stOldProfile);
                string stNewPath = ProfilesRelativePath(profileDest.Name);
                // Copies the whole folder of stOldProfile to a folder named after profileDest
                // under the profiles folder; on failure RestoreState runs before the exception is
                // rethrown.
                undoMan.DoAction(new CopyDirectoryRecursivelyAction(stOldPath, stNewPath));
            }
            catch
            {
                undoMan.RestoreState();
                throw ;
            }
            finally 
            {
                undoMan.Finish();
            }
        }

        internal void DuplicateExtension
            (VisualizationProfile profileOld, VisualizationProfile profileDest)
        {
            Debug.Assert(profileOld != null);
            Debug.Assert(profileDest != null);
            Debug.Assert(profileOld is IVisualizationExtension);
            Debug.Assert(profileDest is IVisualizationExtension);

            UndoManager undoMan = new UndoManager();
            try
            {
                // Both arguments must be extensions; in builds without Debug.Assert a
                // non-extension fails this cast with InvalidCastException.
                string stOldPath = ExtensionsRelativePath((IVisualizationExtension)profileOld);
                string stNewPath = ExtensionsRelativePath((IVisualizationExtension)profileDest);
                undoMan.DoAction(new CopyDirectoryRecursivelyAction(stOldPath, stNewPath));
            }
            catch
            {
                undoMan.RestoreState();
                throw;
            }
            finally
            {
                undoMan.Finish();
            }
        }

        internal void DeleteProfile(VisualizationProfile profileToDelete, bool bExtension)
        {
            Debug.Assert(profileToDelete != null);

            UndoManager undoMan = new UndoManager();
            try
            {
                string stProfileToDelete = string.Empty;
                // bExtension true requires profileToDelete to be an IVisualizationExtension,
                // otherwise the cast throws InvalidCastException.
                if (bExtension)
                {
                    IVisualizationExtension extensionToDelete = (IVisualizationExtension)profileToDelete;
                    stProfileToDelete = ExtensionsRelativePath(extensionToDelete);
                }
                else
                {
                    stProfileToDelete = ProfilesRelativePath(profileToDelete.Name);
                }

                // A missing folder is no error: nothing is deleted and the method returns
                // normally.
                if (Directory.Exists(stProfileToDelete))
                {
                    undoMan.DoAction(new DeleteFolderAction(stProfileToDelete));
                }
            }
            catch
            {
                undoMan.RestoreState();
                throw ;
            }
            finally 
            {
                undoMan.Finish(); 
            }
        }
    }
}
