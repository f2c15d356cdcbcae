/*
 * Keeps a central repository of visualization elements. It checks install, uninstall, update and
 * delete requests and hands them to RepositorySource objects, and it keeps the shared
 * VisualProfileManager in step with the configured sources. Sources are read from options once the
 * engine reports initialization. Their events are relayed to this class's subscribers and cause
 * profile-manager refills and option storage. Single operations run at once, while calls bracketed
 * by BeginUpdate/EndUpdate only record the touched sources and flush them when the nesting counter
 * returns to zero. Element and input lookups go through caches that are emptied whenever the
 * active profile, extensions or primary project change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Editor.Execution;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// The class implements every repository interface generation from the first to the sixth, so
    /// callers of any generation reach the same instance; the obsolete overloads kept for the older
    /// generations only throw InvalidOperationException.
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository")]
    [TypeGuid("{FA774521-2853-4E29-BC6E-922D12C87D4C}")]
    public class VisualElementRepository : IVisualElementRepository6, IVisualElementRepository5, IVisualElementRepository4, IVisualElementRepository3, IVisualElementRepository2, IVisualElementRepository, IGenericInterfaceExtensionProvider, ISystemInstanceRequiresInitialization
    {
        #region Member Variables
        /// <summary>
        /// Configured repository sources in priority order. InitReadFromOptions replaces the whole
        /// collection, and its index order decides which source wins when two sources offer a
        /// profile with the same name.
        /// </summary>
        private RepositorySourceCollection _repSrcColl;
        /// <summary>
        /// Nesting depth of BeginUpdate/EndUpdate. Zero means InstallNow is true and source
        /// operations run at once; any positive value defers them to the outermost EndUpdate.
        /// </summary>
        private int _nUpdateCount;

        /// <summary>
        /// Lookup caches by type name for the elements and inputs of the active profile. Both hold
        /// a back-reference to this repository, and InvalidateCaches always empties them together.
        /// </summary>
        private RepositoryElementsCache _Elementscache;
        private RepositoryInputsCache  _InputsCache;

        /// <summary>
        /// Progress callback given to EndUpdate(callback). It is set only while
        /// UpdateChangedRepositorySources runs, is read by LongRunningCallback, and is reset to
        /// null in that method's finally.
        /// </summary>
        private PercentageLongRunningCallback _currentCallback = null;

        /// <summary>
        /// Used as a set of RepositorySource keys, whose values are always null. It names the
        /// sources whose deferred changes must be flushed at the outermost EndUpdate; assigning a
        /// key that is already present keeps a single entry.
        /// </summary>
        private Hashtable _htChangedRepositorySources = new Hashtable();
        /// <summary>
        /// Guards OnPrimaryProjectSwitched so that the consistency check of all sources runs only
        /// after the first switch.
        /// </summary>
        private bool _bConsistencyAfterPrimaryProjectSwitchChecked;
        /// <summary>
        /// Platform-supplied implementation that the generic event methods delegate to. It may be
        /// null, and then those methods throw NotImplementedException.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        /// <summary>
        /// Load helper shared by all installs inside a BeginUpdate/EndUpdate bracket, so libraries
        /// loaded for one element stay loaded for the next. It is undone when the deferred changes
        /// are flushed, and it is created lazily on first use.
        /// </summary>
        private Lazy<LoadingStuffHelper> _loadHelper = new Lazy<LoadingStuffHelper>();
        private RepositoryProfile _currentlyLoadedProfile;

        /// <summary>
        /// When set, CheckElementToInstall writes the dump of each checked element's signature
        /// wrapper to a file before validating it.
        /// </summary>
        private static bool s_bDebug;

        #endregion

        #region C'Tor

        /// <summary>
        /// Builds both caches and fetches the optional generic-interface provider. No sources are
        /// read here; that happens in Initialize after the engine reports initialization.
        /// </summary>
        public VisualElementRepository()
        {
            _Elementscache = new RepositoryElementsCache(this);
            _InputsCache = new RepositoryInputsCache(this);

            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        #endregion

        #region Implementation of ISystemInstanceRequiresInitialization

        /// <summary>
        /// Called once all system instances exist, it only wires event handlers. Reading sources
        /// therefore waits for the engine's Initialized event, and the project and profile-manager
        /// handlers keep the element and input caches current.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Subscribe to events when it is time to initialize
            APEnvironment.Engine.Initialized += new EngineStateHandler(OnEngineInitialized);

            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);

            VisualProfileManager.Singleton.BeforeActiveProfileChanging += new VisualizationProfileChangingEventHandler(OnBeforeActiveProfileChanging);
            VisualProfileManager.Singleton.BeforeActiveExtensionsChanging += new VisualizationExtensionsChangingEventHandler(OnBeforeActiveExtensionsChanging);
            VisualProfileManager.Singleton.ActiveProfileInformationLoaded += new VisualizationProfileEventHandler(OnVisuProfileLoaded);
        }
        #endregion

        #region Implementation of IVisualElementRepository2

        /// <summary>
        /// Checks the arguments, then lets ElementUninstalling subscribers veto by setting
        /// CancelException on the event arguments, and then asks the source to uninstall. Inside an
        /// update bracket the source is told not to apply the change now and is recorded for the
        /// flush at the outermost EndUpdate. identification is not checked here and is passed on as
        /// given.
        /// </summary>
        public void UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification)
        {
            /// <exception cref="ArgumentNullException">repository IS null<para/>profile IS null</exception>
            /// <exception cref="RepositoryOperationCancelledException">Canceled by validator</exception>
            /// <exception cref="ArgumentException">wrong type</exception>
            /// <exception cref="ProfileNotAvailableException">Profile is not available in repository</exception>

            if (repository == null)
                throw new ArgumentNullException("repository");

            if (!(repository is RepositorySource))
                throw new ArgumentException("wrong type", "repository");

            if (profile == null)
                throw new ArgumentNullException("profile");

            if (!(profile is VisualizationProfile))
                throw new ArgumentException("wrong type", "profile");


            RepositorySource src = (RepositorySource)repository;
            VisualizationProfile thisProfile = (VisualizationProfile)profile;

            // Raise event
            RepositoryElementUninstallingEventArgs eventArgs = new RepositoryElementUninstallingEventArgs(src, identification);
            // Subscribers receive this repository as sender. Any exception they place in
            // CancelException is thrown before the source is touched.
            this.RaiseElementUninstalling(eventArgs);

            if (eventArgs.CancelException != null)
                throw eventArgs.CancelException;

            // InstallNow tells the source whether to commit at once or to wait for the Update call
            // that UpdateChangedRepositorySources makes later.
            src.UninstallElement(identification, thisProfile, InstallNow);
            if (!InstallNow)
                _htChangedRepositorySources[src] = null;
        }

        #endregion

        #region Implementation of IVisualElementRepository

        /// <summary>
        /// Kept only for interface compatibility: every call throws InvalidOperationException that
        /// names the profile-aware overload.
        /// </summary>
        [Obsolete("Use IVisualElementRepository2.UninstallElement(IRepositorySource, IVisualizationProfile, IVisualElementIdentification) instead")]
        public void UninstallElement(IRepositorySource repository, IVisualElementIdentification identification)
        {
            throw new InvalidOperationException("This method id no longer supported: Call UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification)");
        }

        /// <summary>
        /// Exposes the live collection itself, not a copy; it is null until InitReadFromOptions has
        /// run.
        /// </summary>
        public IRepositorySourceCollection Sources
        {
            get { return _repSrcColl; }
        }

        /// <summary>
        /// Finds the element's signature in an already loaded library and checks that it is a valid
        /// visual element, returning the signature and the element name. Custom placeholder
        /// definitions are registered with the installation resolver only for the duration of the
        /// call. The finally disables the library resolver again when it was enabled and always
        /// clears failed resolutions, so a failed lookup does not affect the next install. Callers
        /// must load the library first, as DoInstallElement does.
        /// </summary>
        static void CheckElementToInstall(String stLibrary, String stElementPouName, LibraryPlaceholderDefinitions placeholdersToDefine, out ISignature signElement, out String stElementName)
        {
            /// <exception cref="ArgumentNullException">repository IS null</exception>
            /// <exception cref="ArgumentException">wrong type</exception>
            /// <exception cref="MainLibraryNotDeterminedException"/>
            /// <exception cref="RepositoryOperationCancelledException">Canceled by validator</exception>
            /// <exception cref="VisualElementRepositoryElementNotFoundException">Element not found in loaded library</exception>
            /// <exception cref="VisualElementRepositoryNoVisuElementException">Element is no valid VisuElement</exception>

            /*
              sequence of checks

              if (custom placeholders given) add custom placeholders to resolver
              if (VisuLib Placeholder given) add MAIN lib to resolver

              load library and all dependant libraries
              find element

              install
             */
            try
            {
                // first add custom resolutions
                if (placeholdersToDefine != null)
                {
                    VisuRepositoryInstallationResolver.Singleton.DefinePlaceholders(placeholdersToDefine);
                    // The library resolver is enabled only together with custom placeholders;
                    // without them its state is left alone, which is why the finally disables it
                    // only under the same condition.
                    VisuLibraryResolver.EnableDuringInstallation();
                }

                // now find element in loaded library
                signElement = Utilities.FindSignatureInLibrary(stLibrary, stElementPouName);
                // A null signature means the POU name does not exist in the loaded library, which
                // is reported as element-not-found.
                if (signElement is null)
                    throw new VisualElementRepositoryElementNotFoundException();

                VisualElementSignatureWrapper vel = new VisualElementSignatureWrapper(signElement);
                // Diagnostic output only. The dump is written before validity is checked, so
                // invalid elements are dumped too.
                if (s_bDebug)
                {
                    using (AuthFileStream stream = new AuthFileStream(@"D:\elementsinfo.txt", FileMode.OpenOrCreate))
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.Write(vel.Dump());
                    }
                }

                // A signature that is found but not accepted by the wrapper as a visual element
                // raises a different exception than a missing one, so callers can tell the two
                // cases apart.
                if (!vel.Valid)
                    throw new VisualElementRepositoryNoVisuElementException();

                // The element name comes from the wrapper, not the POU name; this name is what the
                // installing event and the extension checks receive.
                stElementName = vel.ElementName;
            }
            finally
            {
                if (placeholdersToDefine != null)
                    VisuLibraryResolver.DisableDuringInstallation();

                // Runs on success and on failure alike, so failed resolutions from this install
                // never remain for the next one.
                VisuRepositoryInstallationResolver.Singleton.ResetFailedResolutions();
            }
        }


        /// <summary>
        /// Returns the extension profile identified by company, name and version, after linking it
        /// to the visualization profile it extends. The link path is the profile's content assembly
        /// path with its last four characters removed; for example, a path ending in Profile.dll
        /// becomes one ending in Profile. Throws ExtensionElementInProfileException when the linked
        /// profile already contains the element's type name, so an element cannot be placed in both
        /// a profile and its extension.
        /// </summary>
        VisualizationProfile GetVisuExtension(RepositorySource src, String stVisualizationProfile, String stElementPouName,String stElementName, String stCompany, String stExtension, String stVersion)
        {
            Debug.Assert(src != null, "src != null");
            VisualizationProfile extension = src.GetVisualizationProfile(stExtension, false, stCompany, stVersion);

            VisualizationProfile profile = src.GetVisualizationProfile(stVisualizationProfile);
            String stRepSourceFileName = profile.RepositoryProfile.Content.ContentAssembly;
            ((IVisualizationExtension)extension).ProfilePathToLink = stRepSourceFileName.Substring(0, stRepSourceFileName.Length - 4);

            // The type name comparison is ordinal and case-sensitive, so names differing only in
            // case are not treated as a clash.
            foreach (IVisualElementIdentification ident in profile.RepositoryProfile.Content.Elements)
            {
                if (ident.TypeName.Equals(stElementPouName))
                    throw new ExtensionElementInProfileException(stVisualizationProfile, stElementName, ((IVisualizationExtension)extension).DisplayName, src);
            }

            return extension;
        }

        /// <summary>
        /// Shared install path for profiles and extensions. After checking the arguments and names,
        /// it loads the library with its dependencies under the placeholder definitions. It then
        /// finds and validates the element, lets ElementInstalling subscribers veto, and hands the
        /// signature plus the library's dependant libraries to the source. Outside an update
        /// bracket a private load helper is undone in the finally; inside one, the shared helper
        /// keeps its loads until the flush.
        /// </summary>
        void DoInstallElement(IRepositorySource repository, String stVisualizationProfile,
            String stLibrary, String stMainLibrary, LibraryPlaceholderDefinitions optPlaceholderDefinitions,
            String stElementPouName,
            String stCompany, String stExtension, String stVersion, bool bExtension)
        {
            /// <exception cref="ArgumentNullException">repository IS null</exception>
            /// <exception cref="ArgumentException">wrong type</exception>
            /// <exception cref="MainLibraryNotDeterminedException"/>
            /// <exception cref="RepositoryOperationCancelledException">Canceled by validator</exception>
            /// <exception cref="VisualElementRepositoryElementNotFoundException">Element not found in loaded library</exception>
            /// <exception cref="VisualElementRepositoryNoVisuElementException">Element is no valid VisuElement</exception>
            /// <exception cref="VisualElementRepositoryObsoleteVersionException">The element is already installed in a newer version</exception>
            /// <exception cref="VisualElementRepositoryVersionMismatchException">The element is already installed in the repository source with another version or in another repository source with other version</exception>

            if (repository == null)
                throw new ArgumentNullException("repository");

            if (!(repository is RepositorySource))
                throw new ArgumentException("wrong type", "repository");

            if (stMainLibrary == null)
                throw new MainLibraryNotDeterminedException();

            // nType selects which part of a name Utilities validates: 0 for company, 1 for the
            // name, 2 for the version. UpdateExtension uses the same mapping, and a plain profile
            // name is validated as a name part.
            if (bExtension)
            {
                CheckProfileName(stCompany, "stCompany", bExtension, 0);
                CheckProfileName(stExtension, "stExtension", bExtension, 1);
                CheckProfileName(stVersion, "stVersion", bExtension, 2);
            }
            else
            {
                CheckProfileName(stVisualizationProfile, "stVisualizationProfile", bExtension, 1);
            }

            /*
             sequence of checks

             if (custom placeholders given) add custom placeholders to resolver
             if (VisuLib Placeholder given) add MAIN lib to resolver

             load library and all dependant libraries
             find element

             install
            */

            LoadingStuffHelper loadHelper = InstallNow ? new LoadingStuffHelper() : _loadHelper.Value;
            // in bulk operation use shared helper otherwise use local helper below
            try
            {
                RepositorySource src = (RepositorySource)repository;
                // vp stays null for extensions until after the veto, so the placeholder
                // definitions below are built without a profile in that case.
                VisualizationProfile vp = null;

                if (!bExtension)
                {
                    vp = src.GetVisualizationProfile(stVisualizationProfile);
                    Debug.Assert(vp != null, "profile != null");
                }

                // For extensions the visu profile has to be treated like an extension library:
                // The install location of the extension is used for this operation.
                LibraryPlaceholderDefinitions placeholdersToDefine = new LibraryPlaceholderDefinitions(stMainLibrary, vp);
                // Caller-supplied placeholder definitions are merged only for profile installs; an
                // extension install ignores them.
                if (optPlaceholderDefinitions != null && !bExtension)
                    placeholdersToDefine.Merge(optPlaceholderDefinitions);

                // The helper holds the placeholder definitions for the whole loading step and is
                // disposed before the element lookup, which registers definitions with the
                // installation resolver again by itself.
                using (DuringInstallationHelper helper = new DuringInstallationHelper(placeholdersToDefine))
                {
                    // The code conversion builds its application in the primary project.
                    loadHelper.AssurePrimaryProject();
                    // The true argument asks the helper to load dependant libraries as well. The
                    // same placeholder definitions are passed, so the library and its dependencies
                    // are resolved against one set.
                    loadHelper.AssureLibraryLoadedWithDependencies(stLibrary, true, placeholdersToDefine);

                    // must be called, otherwise interface parse for lib project not updated ( AST ), knows nothing about library
                    loadHelper.FinishLoadAllProjects(null);
                }

                ISignature signElement;
                String stElementName;
                // Must follow the loading step, because the signature is only searched in
                // libraries that are already loaded.
                CheckElementToInstall(stLibrary, stElementPouName, placeholdersToDefine, out signElement, out stElementName);

                RepositoryElementInstallingEventArgs eventArgs = new RepositoryElementInstallingEventArgs(repository, stElementName, signElement);
                // Subscribers get the element name and signature before anything is written to the
                // source, and they can abort by setting CancelException.
                RaiseElementInstalling(eventArgs);

                if (eventArgs.CancelException != null)
                    throw eventArgs.CancelException;

                if (bExtension)
                {
                    Debug.Assert(vp == null);
                    // The extension profile is resolved only now, because GetVisuExtension uses
                    // the element name produced by CheckElementToInstall in its clash exception.
                    vp = GetVisuExtension(src, stVisualizationProfile, stElementPouName, stElementName, stCompany, stExtension, stVersion);
                    Debug.Assert(vp != null, "profile != null");
                }
                
                // Call repository source
                String[] adjacentLibraries;
                // The libraries that depend on the loaded library are handed to the source
                // together with the element; the assertion expects an array, possibly empty, and
                // never null.
                adjacentLibraries = LibrariesInformationUtil.GetDependantLibrariesFromLoadedLib(stLibrary);
                System.Diagnostics.Debug.Assert(adjacentLibraries != null);
                src.InstallElement(stLibrary, vp, stMainLibrary, signElement, adjacentLibraries, InstallNow);
                if (!InstallNow)
                    _htChangedRepositorySources[src] = null;
            }
            finally
            {
                // Only the private helper is undone here. The shared helper is undone in
                // UpdateChangedRepositorySources after every deferred source has been updated.
                if (InstallNow)
                    loadHelper.UndoAll();
            }
        }

        /// <summary>
        /// Forwards without a placeholder map, so the sixth-generation overload passes null
        /// definitions on to DoInstallElement.
        /// </summary>
        public void InstallElement(IRepositorySource repository, String stVisualizationProfile, String stLibrary, String stMainLibrary, String stElementPouName)
        {
            /// <exception cref="ArgumentNullException">repository IS null</exception>
            /// <exception cref="ArgumentException">wrong type</exception>
            /// <exception cref="MainLibraryNotDeterminedException"/>
            /// <exception cref="RepositoryOperationCancelledException">Canceled by validator</exception>
            /// <exception cref="VisualElementRepositoryElementNotFoundException">Element not found in loaded library</exception>
            /// <exception cref="VisualElementRepositoryNoVisuElementException">Element is no valid VisuElement</exception>
            /// <exception cref="VisualElementRepositoryObsoleteVersionException">The element is already installed in a newer version</exception>
            /// <exception cref="VisualElementRepositoryVersionMismatchException">The element is already installed in the repository source with another version or in another repository source with other version</exception>

            InstallElement(repository, stVisualizationProfile, stLibrary, stMainLibrary, stElementPouName, null);
        }

        /// <summary>
        /// Like the other obsolete overloads, every call throws InvalidOperationException and
        /// nothing is installed.
        /// </summary>
        [Obsolete("Use IVisualElementRepository2.InstallElement(IRepositorySource, string, string, string, string) instead")]
        public void InstallElement(IRepositorySource repository, String stLibrary, String stElementPouName)
        {
            throw new InvalidOperationException("This method id no longer supported: Call InstallElement(IRepositorySource repository, IVisualizationProfile profile, string stLibrary, string stMainLibrary, string stElementPouName)");
        }

        /// <summary>
        /// Finds the profile by name and deletes it through its source. Deleting the currently
        /// active profile is refused, but only while a primary project is open and an active
        /// profile is assigned; without a project any profile may be deleted. The second argument
        /// of the source call tells the source whether the object found is an extension, decided by
        /// its runtime type.
        /// </summary>
        public void DeleteProfile(IRepositorySource repository, String stProfileName)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");

            RepositorySource src = repository as RepositorySource;
            if (src == null)
                throw new ArgumentException("repository");

            CheckProfileName(stProfileName, "stProfileName", false, 1);

            RepositoryProfile profileToDelete = src.FindProfileByName(stProfileName);
            if (profileToDelete == null)
                throw new ProfileNotAvailableException(stProfileName, src);

            if ((APEnvironment.Engine.Projects.PrimaryProject != null)
            && (VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign != null)
            && (profileToDelete._Profile.IsEqual(VisualProfileManager.Singleton.ActiveProfile, true)))
            {
                // the profile itself
                throw new InvalidOperationException("Deleting the active profile is not allowed");
            }

            src.DeleteProfile(profileToDelete._Profile, profileToDelete._Profile is IVisualizationExtension);
        }

        public void UpdateDynamicArrayInformation(IRepositorySource repository, String stProfileName, IDynamicArrayInformation info)
        {
        }

        /// <summary>
        /// Obsolete overload; every call throws InvalidOperationException.
        /// </summary>
        [Obsolete("Use IVisualElementRepository2.UpdateDynamicArrayInformation(IRepositorySource, string, IDynamicArrayInformation) instead")]
        public void UpdateDynamicArrayInformation(IRepositorySource repository, IDynamicArrayInformation info)
        {
            throw new InvalidOperationException("This method id no longer supported: Call UpdateDynamicArrayInformation(IRepositorySource repository, string stProfileName, IDynamicArrayInformation info)");
        }

        /// <summary>
        /// Brackets may nest, and each call must be paired with EndUpdate, typically in a finally;
        /// only the outermost EndUpdate flushes. Example: Begin, Begin, End, End leaves the count
        /// at 1 after the first End and flushes at the second.
        /// </summary>
        public void BeginUpdate()
        {
            ++_nUpdateCount;
        }

        /// <summary>
        /// Flushes deferred changes without progress reporting once the counter is back at zero.
        /// </summary>
        public void EndUpdate()
        {
            // cannot throw exception for EndUpdate w/o BeginUpdate otherwise finally won't work
            --_nUpdateCount;

            if (_nUpdateCount == 0)
            {
                UpdateChangedRepositorySources(null);
            }
        }

        /// <summary>
        /// Same as EndUpdate() except that the callback receives progress during the flush. A
        /// callback passed to an inner EndUpdate is never used, because no flush happens there.
        /// </summary>
        public void EndUpdate(PercentageLongRunningCallback callback)
        {
            // cannot throw exception for EndUpdate w/o BeginUpdate otherwise finally won't work
            --_nUpdateCount;

            if (_nUpdateCount == 0)
            {
                UpdateChangedRepositorySources(callback);
            }
        }

        /// <summary>
        /// With bInAllProfiles, every element of every profile in every source is returned,
        /// including duplicates when a type is installed in several profiles. Otherwise only the
        /// active profile and the active extensions are searched, through AllInstalledElements.
        /// Each item is cast to the fourth interface generation, so an item that does not implement
        /// it throws InvalidCastException.
        /// </summary>
        public IVisualElementIdentification4[] GetAllInstalledElements(bool bInAllProfiles)
        {
            if (bInAllProfiles)
            {
                List<IVisualElementIdentification4> alist = new List<IVisualElementIdentification4>();

                // Reads each source's own profile list, so profiles kept out of the profile
                // manager by a same-named profile of an earlier source are included too.
                foreach (RepositorySource reposSource in _repSrcColl)
                {
                    foreach (RepositoryProfile profile in reposSource._AvailableProfiles)
                    {
                        foreach (VisualElementIdentification element in profile._Content.Elements)
                        {
                            alist.Add((IVisualElementIdentification4)element);
                        }
                    }
                }

                return alist.ToArray();
            }

            return Array.ConvertAll<IVisualElementIdentification, IVisualElementIdentification4>(
                this.AllInstalledElements,
                delegate(IVisualElementIdentification inElem) { return (IVisualElementIdentification4)inElem; });
        }

        /// <summary>
        /// Returns the elements of the active profile followed by those of each active extension,
        /// in that order. It returns an empty array whenever the profile manager does not allow
        /// reading the active profile, so callers cannot tell that state from an empty profile.
        /// </summary>
        public IVisualElementIdentification[] AllInstalledElements
        {
            get
            {
                List<IVisualElementIdentification> alist = new List<IVisualElementIdentification>();

                if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed)
                {
                    RepositoryProfile active = this.ActiveProfileIf;
                    if (active != null)
                        alist.AddRange(active.Content.Elements);

                    RepositoryProfile[] activeExtensions = this.ActiveExtensionsIf;
                    if (activeExtensions != null)
                        foreach (RepositoryProfile extension in activeExtensions)
                            alist.AddRange(extension.Content.Elements);
                }

                return alist.ToArray();
            }
        }

        /// <summary>
        /// Delegates to the active-profile lookup, which is the only mode that does not throw.
        /// </summary>
        public IVisualElementIdentification FindInstalledElement(String stTypeName)
        {
            // passed true until we find out if we need more elements from the other profiles
            return FindInstalledElement(stTypeName, true);
        }

        public IVisualElementIdentification FindInstalledElement(String stElementType, IVersionConstraint constraint)
        {
            return FindInstalledElement(stElementType);
        }

        /// <summary>
        /// Answers from the element cache by type name. Asking for a search beyond the active
        /// profile throws NotImplementedException.
        /// </summary>
        public IVisualElementIdentification FindInstalledElement(String stTypeName, bool bInActiveProfileOnly)
        {
            if (bInActiveProfileOnly)
            {
                return _Elementscache[stTypeName];
            }
            else
                throw new NotImplementedException("This usage of the method is not yet implemented");
        }

        /// <summary>
        /// Same scheme as GetAllInstalledElements, applied to the inputs: every profile of every
        /// source when bInAllProfiles is set, otherwise the active scope, with each item cast to
        /// the third input interface generation.
        /// </summary>
        public IVisualElementInputInformation3[] GetAllInstalledInputs(bool bInAllProfiles)
        {
            if (bInAllProfiles)
            {
                List<IVisualElementInputInformation3> alist = new List<IVisualElementInputInformation3>();

                foreach (RepositorySource reposSource in _repSrcColl)
                {
                    foreach (RepositoryProfile profile in reposSource._AvailableProfiles)
                    {
                        foreach (VisualElementInputInformation input in profile._Content.Inputs)
                        {
                            alist.Add((IVisualElementInputInformation3)input);
                        }
                    }
                }

                return alist.ToArray();
            }

            return Array.ConvertAll<IVisualElementInputInformation, IVisualElementInputInformation3>(
                this.AllInstalledInputs,
                delegate(IVisualElementInputInformation inInput) { return (IVisualElementInputInformation3)inInput; });
        }

        /// <summary>
        /// Unlike AllInstalledElements, inputs come only from the active profile; active extensions
        /// contribute none.
        /// </summary>
        public IVisualElementInputInformation[] AllInstalledInputs
        {
            get
            {
                List<IVisualElementInputInformation> alist = new List<IVisualElementInputInformation>();

                if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed)
                {
                    RepositoryProfile active = this.ActiveProfileIf;
                    if (active != null)
                        alist.AddRange(active.Content.Inputs);
                }

                return alist.ToArray();
            }
        }

        public IVisualElementInputInformation FindInstalledInput(String stTypeName)
        {
            return FindInstalledInput(stTypeName, true);
        }

        /// <summary>
        /// Answers from the input cache by type name. Asking for a search beyond the active profile
        /// throws NotImplementedException.
        /// </summary>
        public IVisualElementInputInformation FindInstalledInput(String stTypeName, bool bInActiveProfileOnly)
        {
            if (bInActiveProfileOnly)
            {
                return _InputsCache[stTypeName];
            }
            else
                throw new NotImplementedException("This usage of the method is not yet implemented");
        }

        public IVisualElementInputInformation FindInstalledInput(String stInputName, IVersionConstraint constraint)
        {
            return FindInstalledInput(stInputName);
        }

        /// <summary>
        /// Obsolete overload; every call throws InvalidOperationException.
        /// </summary>
        [Obsolete("Use IVisualElementRepository2.Update(IRepositorySource, string, string) instead")]
        public void Update(IRepositorySource repository, PercentageLongRunningCallback callback)
        {
            throw new InvalidOperationException("This method id no longer supported: Call Update(IRepositorySource repository, string stProfileName, PercentageLongRunningCallback callback)");
        }

        /// <summary>
        /// Checks the profile name, then runs UpdateEx with neither declarations nor extension
        /// mode, which reduces to asking the source to update that one profile.
        /// </summary>
        public void Update(IRepositorySource repository, String stProfileName, PercentageLongRunningCallback callback)
        {
            /// <exception cref="ArgumentException">src IS NOT of type RepositorySource</exception>
            /// <exception cref="ProfileNotAvailableException">Profile is not available in repository</exception>
            /// <exception cref="OperationCanceledException"/>

            CheckProfileName(stProfileName, "stProfileName", false, 1);
            UpdateEx(repository, stProfileName, false, callback, false, String.Empty);
        }

        /// <summary>
        /// The public overload reports unknown new versions; the automatic startup check in
        /// CheckRepositorySources passes false instead.
        /// </summary>
        public bool CheckConsistency(String stRootfolder, String stReposName, out String[] messages)
        {
            return CheckConsistency(stRootfolder, stReposName, true, out messages);
        }

        /// <summary>
        /// Returns a new map merged from the active profile's types map, so callers can change the
        /// result without touching the profile. With no active profile the map is empty.
        /// </summary>
        public ICodegenerationTypesMap GetTypesMap()
        {
            CodegenerationTypesMap result = new CodegenerationTypesMap();
            RepositoryProfile active = this.ActiveProfileIf;
            if (active != null)
                result.MergeWith(active._Content.TypesMap);
            return result;
        }

        #endregion

        #region Other public methods

        /// <summary>
        /// Reinstalls every element of a profile or extension. A plain profile without declarations
        /// is just updated by its source. Otherwise the content folder is backed up to a temp
        /// folder, all elements are uninstalled in one update bracket and reinstalled in a second
        /// one. If reinstalling or its flush fails, the backup is copied back, the temp copy is
        /// undone, the profile information is reloaded and the stored exception is rethrown. On
        /// success only the temp copy is undone.
        /// </summary>
        internal void UpdateEx(IRepositorySource repository, String stProfile, bool bWithDeclarations, PercentageLongRunningCallback callback, bool bExtension, string stExtensionToLink)
        {
            /// <exception cref="ArgumentException">src IS NOT of type RepositorySource</exception>
            /// <exception cref="ProfileNotAvailableException">Profile is not available in repository</exception>
            /// <exception cref="OperationCanceledException"/>

            RepositorySource src = repository as RepositorySource;
            Exception exception = null;
            if (src == null)
                throw new ArgumentException("wrong type", "src");

            // A null name is treated as nothing to update rather than as an error; the public
            // Update has already rejected null through CheckProfileName.
            if (stProfile == null)
                return;

            // Extensions are found by their complete name and profiles by plain name; a miss in
            // either case raises ProfileNotAvailableException.
            RepositoryProfile profile = bExtension ? src.FindExtensionByName(stProfile) : src.FindProfileByName(stProfile);
            if (profile == null)
                throw new ProfileNotAvailableException(stProfile, src);

            // Either the declaration flag or the extension flag leads to the full uninstall and
            // reinstall path below.
            if (!bWithDeclarations && !bExtension)
            {
                src.Update(callback, profile);
                return;
            }

            // The element list is read before the uninstall pass, so the same elements can be
            // reinstalled afterwards.
            IVisualElementIdentification[] elements = profile.Content.Elements;

            // get main library name
            String stMainLibrary = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);

            // create  temp directory
            string strTempFolder = string.Empty;
            // A fixed folder under the user temp path receives the backup of the directory that
            // holds the content assembly; copyOutAction copies in the other direction for the
            // restore.
            strTempFolder = Path.Combine(Path.GetTempPath(), "VisualElemRepository");
            bool bIsExceptionOccurred = false;

            CopyDirectoryRecursivelyAction copyInAction = new CopyDirectoryRecursivelyAction(Path.GetDirectoryName(profile.Content.ContentAssembly),
            strTempFolder,
            false);
            CopyDirectoryRecursivelyAction copyOutAction = new CopyDirectoryRecursivelyAction(strTempFolder,
                Path.GetDirectoryName(profile.Content.ContentAssembly),
                false);

            // Uninstalls run deferred: the bracket collects the source, and the EndUpdate in
            // finally flushes it even when an uninstall throws.
            BeginUpdate();
            try
            {
                // copy data to temp directory
                copyInAction.Redo();

                //uninstall
                foreach (IVisualElementIdentification elem in elements)
                {
                    // Each call sees InstallNow false, so the source only records the removal and
                    // this repository remembers the source for the flush.
                    this.UninstallElement(repository, profile.Profile, elem);
                }
            }
            finally
            {
                EndUpdate();
            }

            // install
            Dictionary<String, String> dictPlaceholderDefinitions = null;

            // For profiles, each element's installation library is registered under its own
            // placeholder name, so reinstalling binds each element to the library it came from.
            // Elements sharing a library collapse into one entry for that placeholder name.
            if (!bExtension)
            {
                dictPlaceholderDefinitions = new Dictionary<string, string>();
                foreach (IVisualElementIdentification elem in elements)
                {
                    // For an element installed from library L, the key is the placeholder name
                    // derived from L and the value is L itself.
                    dictPlaceholderDefinitions[LibrariesInformationUtil.VisuLibraryPlaceholderName(elem.InstallationLibrary)] = elem.InstallationLibrary;
                }
            }

            try
            {
                // One bracket around all reinstalls keeps the shared load helper's libraries
                // loaded across elements, and each source is updated once at EndUpdate.
                BeginUpdate();
                foreach (IVisualElementIdentification elem in elements)
                {
                    // Extensions are reinstalled through the extension path, linked to
                    // stExtensionToLink and using the extension's own company, name and version.
                    if (bExtension)
                    {
                        IVisualizationExtension extension = (IVisualizationExtension)profile.Profile;
                        this.InstallElementInExtension(repository, stExtensionToLink, extension.Company, extension.Name,
                        extension.Version, elem.InstallationLibrary, stMainLibrary, elem.TypeName);
                    }
                    else
                        this.InstallElement(repository, profile.Profile.Name, elem.InstallationLibrary, stMainLibrary,
                        elem.TypeName, dictPlaceholderDefinitions);
                }
            }
            catch (Exception ex)
            {
                // The exception is kept instead of rethrown so that EndUpdate still runs and the
                // folder can be restored first.
                bIsExceptionOccurred = true;
                exception = ex;
            }
            finally
            {
                try
                {
                    // The flush can fail as well; such a failure replaces any exception stored
                    // from the reinstall loop.
                    EndUpdate(callback);
                }
                catch (Exception ex)
                {
                    bIsExceptionOccurred = true;
                    exception = ex;
                } // Update
                finally
                {
                    //copy data from temporary directory - before copying we delete the existing file
                    if (bIsExceptionOccurred)
                    {
                        //Ok update has failed - we undo the copy operation
                        copyOutAction.Redo();
                        // After the backup has been copied back, the copy into the temp folder is
                        // undone, and the profile information is then reloaded from the restored
                        // folder.
                        copyInAction.Undo();
                        //the profile has been deleted - we have to reload it again
                        RepositorySource repSource = (RepositorySource)(repository);
                        // The profile is fetched again by name from the source because the
                        // uninstall pass removed its information, which must be read back from the
                        // restored files.
                        VisualizationProfile vp = repSource.GetVisualizationProfile(profile.Profile.Name);
                        vp.LoadVisuProfileInformation();
                        // The caller sees the install or flush failure only after the restore has
                        // completed.
                        throw exception;
                    }
                    else
                        copyInAction.Undo();
                }
            }
        }

        #endregion

        #region events

        /// <summary>
        /// A repository source is about to configure an element
        /// </summary>
        public event RepositoryElementInstallingEventHandler ElementInstalling
        {
            // Each event's add and remove accessors update its own WeakMulticastDelegate field
            // through CombineUnique and Remove; the matching Raise or On method below invokes that
            // field when it is not null.
            add { this._ehElemInstalling = WeakMulticastDelegate.CombineUnique(_ehElemInstalling, value); }
            remove { this._ehElemInstalling = WeakMulticastDelegate.Remove(_ehElemInstalling, value); }
        }


        /// <summary>
        /// A repository source has configured an element.
        /// </summary>
        public event RepositoryElementEventHandler ElementInstalled
        {
            add { this._ehElemInstalled = WeakMulticastDelegate.CombineUnique(_ehElemInstalled, value); }
            remove { this._ehElemInstalled = WeakMulticastDelegate.Remove(_ehElemInstalled, value); }
        }


        /// <summary>
        /// An repository source is about to uninstall an element
        /// </summary>
        public event RepositoryElementUninstallingEventHandler ElementUninstalling
        {
            add { this._ehElemUninstalling = WeakMulticastDelegate.CombineUnique(_ehElemUninstalling, value); }
            remove { this._ehElemUninstalling = WeakMulticastDelegate.Remove(_ehElemUninstalling, value); }
        }


        /// <summary>
        /// An repository source has uninstalled an element.
        /// </summary>
        public event RepositoryElementEventHandler ElementUninstalled
        {
            add { this._ehElemUninstalled = WeakMulticastDelegate.CombineUnique(_ehElemUninstalled, value); }
            remove { this._ehElemUninstalled = WeakMulticastDelegate.Remove(_ehElemUninstalled, value); }
        }


        /// <summary>
        /// An repository source is adding
        /// </summary>
        public event RepositorySourceAddingEventHandler RepositorySourceAdding
        {
            add { this._ehRepSourceAdding = WeakMulticastDelegate.CombineUnique(_ehRepSourceAdding, value); }
            remove { this._ehRepSourceAdding = WeakMulticastDelegate.Remove(_ehRepSourceAdding, value); }
        }


        /// <summary>
        /// An repository source has be added
        /// </summary>
        public event RepositorySourceEventHandler RepositorySourceAdded
        {
            add { this._ehRepSourceAdded = WeakMulticastDelegate.CombineUnique(_ehRepSourceAdded, value); }
            remove { this._ehRepSourceAdded = WeakMulticastDelegate.Remove(_ehRepSourceAdded, value); }
        }


        /// <summary>
        /// An repository source has been removed
        /// </summary>
        public event RepositorySourceEventHandler RepositorySourceRemoved
        {
            add { this._ehRepSourceRemoved = WeakMulticastDelegate.CombineUnique(_ehRepSourceRemoved, value); }
            remove { this._ehRepSourceRemoved = WeakMulticastDelegate.Remove(_ehRepSourceRemoved, value); }
        }


        /// <summary>
        /// An repository source is being removed
        /// </summary>
        public event RepositorySourceRemovingEventHandler RepositorySourceRemoving
        {
            add { this._ehRepSourceRemoving = WeakMulticastDelegate.CombineUnique(_ehRepSourceRemoving, value); }
            remove { this._ehRepSourceRemoving = WeakMulticastDelegate.Remove(_ehRepSourceRemoving, value); }
        }


        /// <summary>
        /// An repository source is being moved
        /// </summary>
        public event RepositorySourceMovingEventHandler RepositorySourceMoving
        {
            add { this._ehRepSourceMoving = WeakMulticastDelegate.CombineUnique(_ehRepSourceMoving, value); }
            remove { this._ehRepSourceMoving = WeakMulticastDelegate.Remove(_ehRepSourceMoving, value); }
        }


        /// <summary>
        /// An repository source has been moved
        /// </summary>
        public event RepositorySourceMovedEventHandler RepositorySourceMoved
        {
            add { this._ehRepSourceMoved = WeakMulticastDelegate.CombineUnique(_ehRepSourceMoved, value); }
            remove { this._ehRepSourceMoved = WeakMulticastDelegate.Remove(_ehRepSourceMoved, value); }
        }


        /// <summary>
        /// An repository source has been updated. This notification comes if elements are changed or removed,
        /// but NOT if elements are added.
        /// </summary>
        public event RepositorySourceUpdatedEventHandler RepositorySourceUpdated
        {
            add { this._ehRepSourceUpdated = WeakMulticastDelegate.CombineUnique(_ehRepSourceUpdated, value); }
            remove { this._ehRepSourceUpdated = WeakMulticastDelegate.Remove(_ehRepSourceUpdated, value); }
        }


        /// <summary>
        /// An repository source has been loaded.
        /// </summary>
        public event RepositorySourceEventHandler RepositorySourceLoaded
        {
            add { this._ehRepSourceLoaded = WeakMulticastDelegate.CombineUnique(_ehRepSourceLoaded, value); }
            remove { this._ehRepSourceLoaded = WeakMulticastDelegate.Remove(_ehRepSourceLoaded, value); }
        }

        #endregion

        #region Raising Events

        /// <summary>
        /// Backing fields for the events above. While a field is null no subscriber has been added,
        /// and the raise methods skip invocation.
        /// </summary>
        WeakMulticastDelegate _ehElemInstalling;
        WeakMulticastDelegate _ehElemInstalled;
        WeakMulticastDelegate _ehElemUninstalling;
        WeakMulticastDelegate _ehElemUninstalled;
        WeakMulticastDelegate _ehRepSourceAdding;
        WeakMulticastDelegate _ehRepSourceRemoving;
        WeakMulticastDelegate _ehRepSourceAdded;
        WeakMulticastDelegate _ehRepSourceRemoved;
        WeakMulticastDelegate _ehRepSourceMoving;
        WeakMulticastDelegate _ehRepSourceMoved;
        WeakMulticastDelegate _ehRepSourceUpdated;
        WeakMulticastDelegate _ehRepSourceLoaded;


        /// <summary>
        /// The element install and uninstall Raise methods pass this repository as sender, while
        /// the On handlers relay the sender of the source event, which is the RepositorySource.
        /// </summary>
        void RaiseElementInstalling(RepositoryElementInstallingEventArgs e)
        {
            if (_ehElemInstalling != null) _ehElemInstalling.Invoke(new object[] { this, e });
        }

        /// <summary>
        /// Wired to each source's ElementInstalled in AttachToRepositorySource and forwarded
        /// unchanged to this repository's subscribers.
        /// </summary>
        void OnElementInstalled(object sender, RepositoryElementEventArgs e)
        {
            if (_ehElemInstalled != null) _ehElemInstalled.Invoke(new object[] { sender, e });
        }



        void RaiseElementUninstalling(RepositoryElementUninstallingEventArgs e)
        {
            if (_ehElemUninstalling != null) _ehElemUninstalling.Invoke(new object[] { this, e });
        }


        void OnElementUninstalled(object sender, RepositoryElementEventArgs e)
        {
            if (_ehElemUninstalled != null) _ehElemUninstalled.Invoke(new object[] { sender, e });
        }



        void OnRepositorySourceAdding(object sender, RepositorySourceAddingEventArgs e)
        {
            if (_ehRepSourceAdding != null) _ehRepSourceAdding.Invoke(new object[] { sender, e });
        }


        void OnRepositorySourceRemoving(object sender, RepositorySourceRemovingEventArgs e)
        {
            if (_ehRepSourceRemoving != null) _ehRepSourceRemoving.Invoke(new object[] { sender, e });
        }


        /// <summary>
        /// Attaches to the new source first so its events reach this repository. It then stores the
        /// changed source list, which also runs the consistency check, and rebuilds the profile
        /// manager from scratch so the new source's profiles take their place by priority order.
        /// Subscribers are notified last.
        /// </summary>
        void OnRepositorySourceAdded(object sender, RepositorySourceEventArgs e)
        {
            AttachToRepositorySource((RepositorySource)e.RepositorySource);

            StoreOptions();

            ClearProfileManager();
            RefillProfileManager(false);

            if (_ehRepSourceAdded != null) _ehRepSourceAdded.Invoke(new object[] { sender, e });
        }


        /// <summary>
        /// Mirror of the added handler: detach first so the removed source's events no longer
        /// arrive, then store the list and rebuild the profile manager before notifying
        /// subscribers.
        /// </summary>
        void OnRepositorySourceRemoved(object sender, RepositorySourceEventArgs e)
        {
            DetachFromRepositorySource((RepositorySource)e.RepositorySource);

            StoreOptions();

            ClearProfileManager();
            RefillProfileManager(false);

            if (_ehRepSourceRemoved != null) _ehRepSourceRemoved.Invoke(new object[] { sender, e });
        }


        void OnRepositorySourceMoving(object sender, RepositorySourceMovingEventArgs e)
        {
            if (_ehRepSourceMoving != null) _ehRepSourceMoving.Invoke(new object[] { sender, e });
        }


        /// <summary>
        /// Only stores the new order; the profile manager is not rebuilt here.
        /// </summary>
        void OnRepositorySourceMoved(object sender, RepositorySourceMovedEventArgs e)
        {
            StoreOptions();

            if (_ehRepSourceMoved != null) _ehRepSourceMoved.Invoke(new object[] { sender, e });
        }


        void OnRepositorySourceUpdated(object sender, RepositorySourceUpdatedEventArgs e)
        {
            RepositoryProfile profile = null;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IVisualizationProfile pActiveProfile = VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign;
                if (pActiveProfile != null)
                {
                    // Case one: installing/uninstalling for the active profile
                    List<IVisualElementIdentification> elems = new List<IVisualElementIdentification>(e.InstalledElements.Length + e.UninstalledElements.Length);
                    elems.AddRange(e.InstalledElements);
                    elems.AddRange(e.UninstalledElements);
                    foreach (IVisualElementIdentification4 el in elems)
                        if (el.InstallationProfile.Profile == pActiveProfile)
                        {
                            // active profile is part of being changed AND
                            // primary project activated
                            profile = (RepositoryProfile)el.InstallationProfile;
                            break;
                        }
                }
            }
            if (profile == null && _currentlyLoadedProfile != null)
                if (e.Repository == _currentlyLoadedProfile._Profile.ContainingSource)
                    profile = _currentlyLoadedProfile;

            // Subscribers receive the source's update arguments unchanged, with the original
            // sender.
            if (_ehRepSourceUpdated != null) _ehRepSourceUpdated.Invoke(new object[] { sender, e });
        }

        void OnRepositorySourceLoaded(object sender, RepositorySourceEventArgs e)
        {
            if (_ehRepSourceLoaded != null) _ehRepSourceLoaded.Invoke(new object[] { sender, e });
        }
        #endregion


        /// <summary>
        /// Returns the internal repository profile behind the active visualization profile, or null
        /// when none is active. The asserts expect the manager's internal field and its repository
        /// profile to be set whenever the public property is.
        /// </summary>
        RepositoryProfile ActiveProfileIf
        {
            get
            {
                if (VisualProfileManager.Singleton.ActiveProfile != null)
                {
                    Debug.Assert(VisualProfileManager.Singleton._ActiveProfile != null);
                    Debug.Assert(VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal != null);
                    return VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Maps each active extension to its internal repository profile in the manager's order.
        /// Returns null, not an empty array, when the manager reports no active extensions. Each
        /// entry is cast to VisualizationProfile, so any other implementation throws
        /// InvalidCastException.
        /// </summary>
        RepositoryProfile[] ActiveExtensionsIf
        {
            get
            {
                if (VisualProfileManager.Singleton.ActiveExtensions != null)
                {
                    IVisualizationProfile[] profileExtensions = VisualProfileManager.Singleton.ActiveExtensions;
                    List<RepositoryProfile> activeExtensions = new List<RepositoryProfile>();
                    foreach (VisualizationProfile extension in profileExtensions)
                    {
                        activeExtensions.Add(extension.RepositoryProfileInternal);
                    }
                    return activeExtensions.ToArray();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// This handler and the three that follow only invalidate the caches, so later lookups no
        /// longer use entries from the previous profile, extension set or project.
        /// </summary>
        void OnBeforeActiveProfileChanging(Object sender, VisualizationProfileChangingEventArgs e)
        {
            InvalidateCaches();
        }

        void OnBeforeActiveExtensionsChanging(Object sender, VisualizationExtensionsChangingEventArgs e)
        {
            InvalidateCaches();
        }

        void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            InvalidateCaches();
        }

        void OnVisuProfileLoaded(Object sender, VisualizationProfileEventArgs e)
        {
            InvalidateCaches();
        }

        /// <summary>
        /// Elements and inputs are always invalidated together, so both lookups reflect the same
        /// profile state.
        /// </summary>
        void InvalidateCaches()
        {
            _Elementscache.Invalidate();
            _InputsCache.Invalidate();
        }

        /// <summary>
        /// Callback, that is called when the engine is initialized
        /// </summary>
        void OnEngineInitialized()
        {
            // Unsubscribing first makes Initialize run only once, even if the engine raises
            // Initialized again.
            APEnvironment.Engine.Initialized -= OnEngineInitialized;

            Initialize();
        }

        /// <summary>
        /// Create repository sources, read options, assign events
        /// </summary>
        void Initialize()
        {
            // A failure while reading options or filling the profile manager is not thrown; it
            // becomes an error message shown once the UI is ready. The primary-project handler is
            // attached after the try, so it is registered even when initialization failed.
            try
            {
                // read repository sources from options
                InitReadFromOptions();

                FillProfileManager();
            }
            catch (Exception ex)
            {
                // The object registers itself for UIReady in its constructor, so the new instance
                // does not have to be stored.
                new UIReadyDelayedErrorMessage(String.Format(Strings.ExceptionDuringRepositoryInit, ex.Message));
            } //try...catch
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        void FillProfileManager()
        {
            // Starts without names taken from the manager, so every preloaded profile and
            // extension of every source is a candidate.
            RefillProfileManager(false);
        }

        void ClearProfileManager()
        {
            VisualProfileManager.Singleton.Clear();
        }

        /// <summary>
        /// Adds each source's preloaded profiles and extensions to the manager, skipping names
        /// already taken, compared ignoring case. Sources are visited in collection order, so the
        /// first source offering a name wins. With bUpdate the names already in the manager are
        /// recorded first, so only missing ones are added; without it the manager is expected to be
        /// empty. Example: source A preloads 'Std' and later source B preloads 'std'; only A's
        /// profile is added.
        /// </summary>
        void RefillProfileManager(Boolean bUpdate)
        {
            Debug.Assert(VisualProfileManager.Singleton != null);

            /*
             * create a hashtable with all available profile names
             * fill profile manager with all profiles, that are not yet in the hashtable,
             * after adding a profile the name is stored in the hashtable
             */
            Dictionary<String, Object> profileNames = new Dictionary<String, Object>(StringComparer.OrdinalIgnoreCase);
            Dictionary<String, Object> extensionNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            if (bUpdate)
            {
                // The profiles are stored in the hash tables without
                // case consideration; for getting already added profile we have to perform case
                // insensitive check.
                foreach (IVisualizationProfile visuProfile in VisualProfileManager.Singleton.AvailableProfiles)
                    if (!profileNames.ContainsKey(visuProfile.Name))
                        profileNames.Add(visuProfile.Name, null);

                foreach (IVisualizationExtension visuExtension in VisualProfileManager.Singleton.AvailableExtensions)
                    if (!extensionNames.ContainsKey(visuExtension.DisplayName))
                        extensionNames.Add(visuExtension.DisplayName, null);
            }

            foreach (RepositorySource src in _repSrcColl)
            {
                foreach (VisualizationProfile preLoadedProfile in src.PreloadedProfiles())
                {
                    // Profiles are keyed by Name and extensions by DisplayName. The two
                    // dictionaries are separate, so a profile and an extension may share a name.
                    if (!profileNames.TryGetValue(preLoadedProfile.Name, out Object _))
                    {
                        VisualProfileManager.Singleton.AddProfile(preLoadedProfile);
                        profileNames.Add(preLoadedProfile.Name, null);
                    }
                }

                foreach (VisualizationExtension extension in src.PreloadedExtensions())
                {
                    if (!extensionNames.TryGetValue(extension.DisplayName, out Object obj))
                    {
                        VisualProfileManager.Singleton.AddExtension(extension);
                        extensionNames.Add(extension.DisplayName, null);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches from any previous collection before replacing it, so no handlers are left on
        /// the old sources. A missing stored list falls back to the collection holding only the
        /// system repository, and AssureSystemRepository keeps the system repository present
        /// otherwise. Any exception leaves an empty collection, which is still attached.
        /// </summary>
        void InitReadFromOptions()
        {
            try
            {
                DetachFromSourcesCollection();

                // read values from options
                _repSrcColl = OptionsHelper.LoadRepositorySources();

                // Both null and an empty stored list fall back to the system repository
                // collection.
                if (_repSrcColl == null || _repSrcColl.Count == 0)
                    _repSrcColl = RepositorySourceCollection.SourcesWithSystemRepository;

                _repSrcColl.AssureSystemRepository();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                // The error only goes to debug output; execution continues with an empty
                // collection.
                _repSrcColl = new RepositorySourceCollection();
            }

            AttachToSourcesCollection();
        }

        /// <summary>
        /// Adds every source's consistency messages to the message storage as errors, then adds one
        /// information message with a proposal only if at least one error was added.
        /// </summary>
        void CheckRepositorySources()
        {
            Boolean bMessageDisplayed = false;

            foreach (RepositorySource repSrc in _repSrcColl)
            {
                // false suppresses reports about unknown new versions during this automatic check.
                CheckConsistency(repSrc.RootFolder, repSrc.Name, false, out var messages);
                foreach (String stMessage in messages)
                {
                    bMessageDisplayed = true;
                    APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, new VisualElementRepositoryMessage(stMessage, Severity.Error));
                }
            }

            if (bMessageDisplayed)
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, new VisualElementRepositoryMessage(Strings.ConsistencyCheck_Proposal, Severity.Information));
        }

        /// <summary>
        /// Rejects null arguments and delegates to the file-system wrapper; the messages are
        /// whatever the wrapper returns.
        /// </summary>
        bool CheckConsistency(String stRootfolder, String stReposName, bool mentionUnknownNewVersions, out String[] messages)
        {
            if (stRootfolder == null)
                throw new ArgumentNullException("stRootfolder");

            if (stReposName == null)
                throw new ArgumentNullException("stReposName");

            return FileSystemRepositorySourceWrapper.CheckConsistency(stRootfolder, stReposName, mentionUnknownNewVersions, out messages);
        }


        /// <summary>
        /// Subscribes to collection-level changes and then to every source already in the
        /// collection. DetachFromSourcesCollection removes exactly the same subscriptions.
        /// </summary>
        void AttachToSourcesCollection()
        {
            Debug.Assert(_repSrcColl != null);

            _repSrcColl.RepositorySourceAdding += OnRepositorySourceAdding;
            _repSrcColl.RepositorySourceAdded += OnRepositorySourceAdded;
            _repSrcColl.RepositorySourceRemoving += OnRepositorySourceRemoving;
            _repSrcColl.RepositorySourceRemoved += OnRepositorySourceRemoved;
            _repSrcColl.RepositorySourceMoving += OnRepositorySourceMoving;
            _repSrcColl.RepositorySourceMoved += OnRepositorySourceMoved;

            foreach (RepositorySource src in _repSrcColl)
            {
                AttachToRepositorySource(src);
            }
        }

        void DetachFromSourcesCollection()
        {
            if (_repSrcColl != null)
            {
                _repSrcColl.RepositorySourceAdding -= OnRepositorySourceAdding;
                _repSrcColl.RepositorySourceAdded -= OnRepositorySourceAdded;
                _repSrcColl.RepositorySourceRemoving -= OnRepositorySourceRemoving;
                _repSrcColl.RepositorySourceRemoved -= OnRepositorySourceRemoved;
                _repSrcColl.RepositorySourceMoving -= OnRepositorySourceMoving;
                _repSrcColl.RepositorySourceMoved -= OnRepositorySourceMoved;

                foreach (RepositorySource src in _repSrcColl)
                {
                    DetachFromRepositorySource(src);
                }
            }
        }

        /// <summary>
        /// Every subscription here has a matching removal in DetachFromRepositorySource, and the
        /// two must stay in step so that removed sources leave no handler behind.
        /// </summary>
        void AttachToRepositorySource(RepositorySource src)
        {
            src.ElementInstalled += OnElementInstalled;
            src.ElementUninstalled += OnElementUninstalled;
            src.Updated += OnRepositorySourceUpdated;
            src.Loaded += OnRepositorySourceLoaded;
            src.ProfileAdded += OnRepositorySourceProfileAdded;
            src.ProfileRemoved += OnRepositorySourceProfileRemoved;
        }

        /// <summary>
        /// Removes from the manager the entry that has the same name, ignoring case, and belongs to
        /// the sending source. It then refills, so a same-named profile of another source can take
        /// its place. Extensions are searched among the available extensions and matched by Name,
        /// not DisplayName.
        /// </summary>
        void OnRepositorySourceProfileRemoved(Object sender, VisualizationProfileEventArgs e)
        {
            IVisualizationProfile[] coll = null;

            if (e.Profile is IVisualizationExtension)
                coll = VisualProfileManager.Singleton.AvailableExtensions;
            else
                coll = VisualProfileManager.Singleton.AvailableProfiles;

            foreach (IVisualizationProfile profile in coll)
                if (profile.Name.Equals(e.Profile.Name, StringComparison.OrdinalIgnoreCase) &&
                    profile is VisualizationProfile && ((VisualizationProfile)profile).ContainingSource == sender)
                {
                    if (e.Profile is IVisualizationExtension)
                        VisualProfileManager.Singleton.RemoveExtension(profile);
                    else
                        VisualProfileManager.Singleton.RemoveProfile(profile);

                    break;
                } //if

            RefillProfileManager(true);
        }

        /// <summary>
        /// Decides which source's profile the manager keeps when a name already exists: the one
        /// whose source comes earlier in the collection. If the existing entry's source has the
        /// same or a lower index, the new profile is ignored; otherwise the existing entry is
        /// removed and the refill adds the new one. Example: with order [A, B], an existing entry
        /// from B (index 1) and a new one from A (index 0), 0 &gt;= 1 is false, so B's entry is
        /// replaced.
        /// </summary>
        void OnRepositorySourceProfileAdded(Object sender, VisualizationProfileEventArgs e)
        {
            IVisualizationProfile[] coll = null;

            if (e.Profile is IVisualizationExtension)
                coll = VisualProfileManager.Singleton.AvailableExtensions;
            else
                coll = VisualProfileManager.Singleton.AvailableProfiles;


            foreach (IVisualizationProfile profile in coll)
                if (profile.Name.Equals(e.Profile.Name, StringComparison.OrdinalIgnoreCase) && profile is VisualizationProfile
                    && e.Profile is VisualizationProfile)
                {
                    VisualizationProfile exist = (VisualizationProfile)profile;
                    VisualizationProfile newOne = ((VisualizationProfile)e.Profile);
                    if (_repSrcColl.IndexOf(newOne.ContainingSource) >= _repSrcColl.IndexOf(exist.ContainingSource))
                        break;

                    if (e.Profile is IVisualizationExtension)
                        VisualProfileManager.Singleton.RemoveExtension(profile);
                    else
                        VisualProfileManager.Singleton.RemoveProfile(profile);

                    break;
                } //if

            RefillProfileManager(true);
        }

        void DetachFromRepositorySource(RepositorySource src)
        {
            src.ElementInstalled -= OnElementInstalled;
            src.ElementUninstalled -= OnElementUninstalled;
            src.Updated -= OnRepositorySourceUpdated;
            src.Loaded -= OnRepositorySourceLoaded;
            src.ProfileAdded -= OnRepositorySourceProfileAdded;
            src.ProfileRemoved -= OnRepositorySourceProfileRemoved;
        }

        /// <summary>
        /// The consistency check runs before storing, so messages are reported every time the
        /// source list changes, and the list is stored even when the check found errors.
        /// </summary>
        void StoreOptions()
        {
            CheckRepositorySources();
            OptionsHelper.StoreRepositorySources(_repSrcColl);
        }


        /// <summary>
        /// indicating if source should be installed immediatly (<c>true</c>) or defered until
        /// <see cref="EndUpdate()"/> is called (<c>false</c>).
        /// </summary>
        bool InstallNow
        {
            get { return _nUpdateCount == 0; }
        }


        /// <summary>
        /// Flushes deferred work. Every recorded source gets one Update call with
        /// LongRunningCallback as its progress sink, which forwards to the caller's callback.
        /// Whether the loop completes or throws, the finally clears the record, resets the callback
        /// and undoes the shared load helper, so a failed flush does not carry over into the next
        /// bracket.
        /// </summary>
        void UpdateChangedRepositorySources(PercentageLongRunningCallback callback)
        {
            try
            {
                // Only a non-null callback is stored; with null, progress from the sources is
                // dropped.
                if (callback != null)
                    _currentCallback = callback;
                // Each source's Update receives a null profile here, unlike UpdateEx, which passes
                // the specific profile.
                foreach (RepositorySource src in _htChangedRepositorySources.Keys)
                {
                    src.Update(new PercentageLongRunningCallback(LongRunningCallback), null);
                }
            }
            finally
            {
                // ensure this value is always reset
                _currentCallback = null;

                _htChangedRepositorySources.Clear();
                // Reading Value creates the helper if no deferred install used it, just before it
                // is undone.
                _loadHelper.Value.UndoAll();
            }
        }


        /// <summary>
        /// Null is reported with the caller's argument name. All other naming rules are enforced by
        /// Utilities, depending on bExtension and on the name part given in nType.
        /// </summary>
        void CheckProfileName(String stProfileName, string stArgName, bool bExtension, int nType)
        {
            /// <exception cref="ArgumentNullException">profile name IS null</exception>
            /// <exception cref="ArgumentException">profile name IS empty</exception>
            /// <exception cref="ProfileNameContainsBlanksOrDotsException">profile name contains spaces or dots</exception>
            if (stProfileName == null)
                throw new ArgumentNullException(stArgName);

            Utilities.CheckProfileNameAndThrow(stProfileName, bExtension, nType);
        }

        void FinishLoadAllSources()
        {
            foreach (RepositorySource src in _repSrcColl)
                src.AssureLoaded();
        }


        /// <summary>
        /// Progress sink passed to each source during the flush; it reports nothing when no outer
        /// callback was given.
        /// </summary>
        void LongRunningCallback(int iPercentFinished)
        {
            if (_currentCallback != null)
                _currentCallback(iPercentFinished / Math.Min(1 /*avoid division by zero*/, _htChangedRepositorySources.Count));
        }

        /// <summary>
        /// Checks the consistency of the repository sources after the first primary project switch.
        /// </summary>
        void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (_bConsistencyAfterPrimaryProjectSwitchChecked)
                return;

            // The flag is set only after the check returns, so an exception in the check leaves it
            // clear and the check runs again at the next switch.
            CheckRepositorySources();
            _bConsistencyAfterPrimaryProjectSwitchChecked = true;
        }
        #region Implementation IGenericInterfaceExtensionProvider
        /// <summary>
        /// Attach a callback method to an event. The signature of the event
        /// callback has to be EventCallback.
        /// </summary>
        /// <param name="stEvent">Name of the event. You can use this.GetGenericEventNames() to get all available event names.</param>
        /// <param name="callback">Callback method. This method is called when the desired event occurs.</param>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            // Event handling is delegated entirely to the platform provider; this class itself
            // only handles function calls.
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Call a generic function of this.GetGenericFunctionNames() to get the available names.
        /// The parameter and the return value is given as XmlDocument. The used schema
        /// has to be documented for every single method.
        /// </summary>
        /// <param name="stFunction">The name of the function. this.GetGenericEventNames() returns a list with all available event names.</param>
        /// <param name="functionData">Parameter XmlDocument</param>
        /// <returns>Return value XmlDocument</returns>
        public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
        {
            // Only GetTypesMapNoParam is served, matched by exact string comparison, and
            // functionData is passed through to it. Any other name throws NotImplementedException.
            if (stFunction == GenericMethodNames.GetTypesMapNoParam)
                return GenericGetTypesMapNoParam(functionData);

            throw new NotImplementedException(string.Format("The method {0} is not implemented", stFunction));
        }

        /// <summary>
        /// Detach an callback method from an event. The signature of the event
        /// callback has to be EventCallback.
        /// </summary>
        /// <param name="stEvent">Name of the event. You can use this.GetGenericEventNames() to get all available event names.</param>
        /// <param name="callback">Callback method. This method is called when the desired event occurs.</param>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Checks whether a generic method exists.
        /// </summary>
        /// <param name="stFunction">Name of the function. You can use this.GetGenericEventNames() to get all available method names.</param>
        /// <returns>True if this method exists</returns>
        public bool IsFunctionAvailable(string stFunction)
        {
            // Must list the same names that CallFunction dispatches; adding a function requires
            // changing both methods.
            if (stFunction == GenericMethodNames.GetTypesMapNoParam)
                return true;

            return false;
        }

        /// <summary>
        /// Raise a generic event. No subscribtion is necessary first.
        /// </summary>
        /// <param name="stEvent">Name of the event. This method can be called without attaching to the event first</param>
        /// <param name="eventData">Event data which will be broadcasted to the callbacks.</param>
        public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Implements the generic method GetTypesMapNoParam.
        /// 
        /// Schema parameter: <c><br />
        /// &lt;xs:element name="getTypesMapNoParam"><br />
        ///		&lt;xs:complexType /><br />
        ///	&lt;/xs:element></c><br />
        ///
        /// Schema return: <c><br />
        /// &lt;xs:element name="returnValue"><br />
        ///		&lt;xs:complexType /><br />
        ///	&lt;/xs:element><br />
        /// Sample XML: <br />
        ///		&lt;returnValue>
        ///			&lt;entry type="FLOAT" value="LREAL" />
        ///		&lt;/returnValue></c>
        /// </summary>
        /// <param name="param">Parameter. Is always null.</param>
        /// <returns>See above.</returns>
        System.Xml.XmlDocument GenericGetTypesMapNoParam(System.Xml.XmlDocument param)
        {
            // The cast relies on GetTypesMap returning a CodegenerationTypesMap. Each key and
            // value of the internal map becomes one entry element with type and value attributes
            // under the root, so an empty map yields a document with only the root element.
            CodegenerationTypesMap map = (CodegenerationTypesMap)GetTypesMap();
            System.Xml.XmlDocument result = new System.Xml.XmlDocument();
            result.AppendChild(result.CreateElement("returnValue"));
            foreach (var vp in map.InternalMap)
            {
                System.Xml.XmlElement entryNode = result.CreateElement("entry");
                System.Xml.XmlAttribute attrType = result.CreateAttribute("type");
                attrType.Value = vp.Key;
                entryNode.Attributes.Append(attrType);
                attrType = result.CreateAttribute("value");
                attrType.Value = vp.Value;
                entryNode.Attributes.Append(attrType);
                result.DocumentElement.AppendChild(entryNode);
            }
            return result;
        }

        #endregion
        #region IVisualElementRepository3 members

        public int GetStatusCode()
        {
            return 3373055;
        }

        /// <summary>
        /// When no main library is given, it is taken from the profile the extension links to. If
        /// the source or that profile cannot be found, it stays null and DoInstallElement throws
        /// MainLibraryNotDeterminedException.
        /// </summary>
        public void InstallElementInExtension(IRepositorySource repository, string stProfileNameToLink, String stCompany,
            String stExtension, String stVersion, String stLibrary,
            String stMainLibrary, String stElementPouName)
        {
            // Get main library name
            if (stMainLibrary == null)
            {
                RepositorySource src = repository as RepositorySource;
                VisualizationProfile profile = (src != null) ? src.GetVisualizationProfile(stProfileNameToLink) : null;
                if (profile != null)
                    stMainLibrary = Utilities.GetMainLibraryDisplayNameFromProfile(profile);
            }

            DoInstallElement(repository, stProfileNameToLink, stLibrary, stMainLibrary, null,
                stElementPouName, stCompany, stExtension, stVersion, true);
        }

        public void UninstallElementFromExtension(IRepositorySource repository, IVisualizationExtension extension,
            IVisualElementIdentification identification)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Expects the complete extension name in the form 'Name, Version (Company)'. For 'Ext, 1.0
        /// (Co)', splitting on the comma and parentheses gives 'Ext', ' 1.0 ', 'Co' and an empty
        /// tail. After trimming, these are checked as name (1), version (2) and company (0). A name
        /// without these separators yields fewer parts, and the indexing then throws
        /// IndexOutOfRangeException. The full name is then passed to UpdateEx in extension mode.
        /// </summary>
        public void UpdateExtension(IRepositorySource repository, string stProfileToLink, string stExtensionName,
            PercentageLongRunningCallback callback)
        {
            string[] stName = stExtensionName.Split(new char[] { ',', '(', ')' });
            CheckProfileName(stName[0].Trim(), "stExtensionName", true, 1);
            CheckProfileName(stName[1].Trim(), "stExtensionName", true, 2);
            CheckProfileName(stName[2].Trim(), "stExtensionName", true, 0);

            UpdateEx(repository, stExtensionName, false, callback, true, stProfileToLink);
        }

        /// <summary>
        /// The extension name is not validated here; an unknown name raises
        /// ProfileNotAvailableException.
        /// </summary>
        public void DeleteExtension(IRepositorySource repository, string stExtensionName)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");

            RepositorySource src = repository as RepositorySource;
            if (src == null)
                throw new ArgumentException("repository");

            RepositoryProfile profileToDelete = src.FindExtensionByName(stExtensionName);
            if (profileToDelete == null)
                throw new ProfileNotAvailableException(stExtensionName, src);

            src.DeleteProfile(profileToDelete._Profile, profileToDelete._Profile is IVisualizationExtension);
        }

        /// <summary>
        /// Finds the source by name, falling back to the system repository, and builds
        /// RootFolder/extensions/Company/Name/Version from the stored extension's own properties.
        /// Returns an empty string when the extension is not installed or the found profile is not
        /// an extension; throws only when no source exists at all.
        /// </summary>
        public string GetExtensionDirectory(string stRepository, String stCompany, String stExtension, String stVersion)
        {
            // Get sources
            RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
            if (src == null)
            {
                src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
            }

            if (src == null)
            {
                throw new Exception("No Repository source existing");
            }

            string extensionFolder = string.Empty;
            // The lookup uses the complete extension name built from company, name and version.
            IRepositoryProfile profile = src.FindExtensionByName(ExtensionHelper.GetCompleteExtensionName(stCompany, stExtension, stVersion));
            if (profile != null)
            {
                IVisualizationExtension extProfile = profile.Profile as IVisualizationExtension;
                if (extProfile != null)
                {
                    extensionFolder = System.IO.Path.Combine(src.RootFolder, "extensions");

                    extensionFolder = System.IO.Path.Combine(extensionFolder, extProfile.Company);
                    extensionFolder = System.IO.Path.Combine(extensionFolder, extProfile.Name);
                    extensionFolder = System.IO.Path.Combine(extensionFolder, extProfile.Version);
                }
            }

            return extensionFolder;
        }

        /// <summary>
        /// Replaces an extension with the files of an unpacked package. The installed one is
        /// deleted, the temp folder is copied into extensions/Company/Extension/Version under the
        /// source root, and the copy is checked. If the checker reports anything, the messages are
        /// shown and the method returns without loading the profile, leaving the copied files in
        /// place. Otherwise the profile is loaded and the source commits its created profiles.
        /// </summary>
        public void InstallExtensionFromPackage(string stRepository, String stCompany, String stExtension, String stVersion,
            string stTempFolder)
        {
            // Delete existing ones
            RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
            string extensionName = ExtensionHelper.GetCompleteExtensionName(stCompany, stExtension, stVersion);
            if (src == null)
            {
                src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
            }

            if (src == null)
            {
                throw new Exception("No Repository source existing");
            }

            IRepositoryProfile profile = src.FindExtensionByName(ExtensionHelper.GetCompleteExtensionName(stCompany, stExtension, stVersion));
            if (profile != null)
            {
                // Any extension installed under the same complete name is removed from the source
                // first; a missing one is skipped.
                src.DeleteProfile((VisualizationProfile)profile.Profile, true);
            }

            // Copy folder
            string extensionTopFolder = System.IO.Path.Combine(src.RootFolder, "extensions");
            string extensionFolder = System.IO.Path.Combine(extensionTopFolder, stCompany);
            extensionFolder = System.IO.Path.Combine(extensionFolder, stExtension);
            extensionFolder = System.IO.Path.Combine(extensionFolder, stVersion);

            // The destination path comes from the arguments here, whereas GetExtensionDirectory
            // reads it from the stored profile; both follow the same
            // extensions/Company/Name/Version layout.
            CopyDirectory(stTempFolder, extensionFolder);
            List<string> messages = new List<string>();
            FileSystemRepositoryProfileConsistencyChecker folderChecker = new FileSystemRepositoryProfileConsistencyChecker
                (src.Name, extensionName, false, true);

            folderChecker.CheckConsistency(extensionFolder, messages, false);
            if (messages.Count > 0)
            {
                Utilities.ShowConsistencyMessageBox(messages);
                return;
            }

            // The freshly copied extension is fetched with true passed to the lookup, loaded, and
            // then committed through CommitOrDeleteCreatedProfiles.
            src.GetVisualizationProfile(stExtension, true, stCompany, stVersion).AssureProfileLoaded(true);
            src.CommitOrDeleteCreatedProfiles();
        }

        /// <summary>
        /// Looks up the extension under 'Extension, Version (Company)', for example 'Ext, 1.0
        /// (Co)', and deletes it. A missing extension is ignored without an error.
        /// </summary>
        public void UninstallExtensionFromPackage(string stRepository, String stCompany, String stExtension, String stVersion)
        {
            // Delete existing ones
            RepositorySource src = ArchiveCategoryUtils.GetSourceByName(stRepository) as RepositorySource;
            if (src == null)
            {
                src = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
            }

            if (src == null)
            {
                throw new Exception("No Repository source existing");
            }

            IRepositoryProfile profile = src.FindExtensionByName(stExtension + ", " + stVersion + " (" + stCompany + ")");
            if (profile != null)
            {
                src.DeleteProfile((VisualizationProfile)profile.Profile, true);
            }
        }

        /// <summary>
        /// Builds only the comment form of the interface text (bOnlyComment true) and lets the
        /// utilities judge it together with the two base library names found for the profiles.
        /// </summary>
        public CheckPublicElementInterfaceResult CheckPublicElementInterface(IRepositorySource repository, string stProfile,
            string stPrevProfile)
        {
            string stVisuElemBaseLibraryName = string.Empty;
            string stPrevVisuElemBaseLibraryName = string.Empty;

            string stResult = CreatePublicElementInterface(repository, stProfile, stPrevProfile, true,
                out stVisuElemBaseLibraryName, out stPrevVisuElemBaseLibraryName);

            return VisuCodeConverter.VisualElementInterfaceUtilities.CheckPublicElementInterface(stVisuElemBaseLibraryName,
                stPrevVisuElemBaseLibraryName, stResult);
        }

        /// <summary>
        /// Produces the full interface text with bOnlyComment false; the base library names are
        /// computed but not returned.
        /// </summary>
        public string CreatePublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile)
        {
            string stVisuElemBaseLibraryName = string.Empty;
            string stPrevVisuElemBaseLibraryName = string.Empty;
            return CreatePublicElementInterface(repository, stProfile, stPrevProfile, false,
                out stVisuElemBaseLibraryName, out stPrevVisuElemBaseLibraryName);
        }
        #endregion

        #region IVisualElementRepository4 members

        /// <summary>
        /// Loads the library of every element and then of every input of the profile under the
        /// profile's placeholder definitions, and runs the localization check on each type,
        /// collecting the messages. Messages that support it get an object prefix, and the load
        /// helper is undone whatever happens. Returns true when the most fatal collected severity
        /// is not above Severity.Error in the enum's order. A profile without a main library is
        /// rejected with ArgumentException.
        /// </summary>
        public bool CheckProfile(IRepositorySource repository, string stProfile, out IEnumerable<IMessage> messages)
        {
            // First some precondition checks...
            if (repository == null)
                throw new ArgumentNullException("repository");

            if (stProfile == null)
                throw new ArgumentNullException("stProfile");

            RepositorySource repositorySource = repository as RepositorySource;
            if (repositorySource == null)
                throw new ArgumentException("repository is of an invalid type", "repository");

            // Now actual code
            RepositoryProfile profile = repositorySource.FindProfileByName(stProfile);
            if (profile == null)
                throw new ProfileNotAvailableException(stProfile, repositorySource);

            // A private helper is used even inside an update bracket, so this check never leaves
            // libraries loaded.
            LoadingStuffHelper loadHelper = new LoadingStuffHelper();
            List<IMessage> messageStorage = new List<IMessage>();
            try
            {
                String stMainLibrary = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);
                if (String.IsNullOrEmpty(stMainLibrary))
                    throw new ArgumentException("The given visualization profile is inconsisten", "profile");
                LibraryPlaceholderDefinitions placeholdersToDefine = new LibraryPlaceholderDefinitions(stMainLibrary, profile._Profile);

                using (DuringInstallationHelper installationHelper = new DuringInstallationHelper(placeholdersToDefine))
                {
                    loadHelper.AssurePrimaryProject();
                    foreach (IVisualElementIdentification id in profile._Content.Elements)
                    {
                        // must be done on main thread for every type!
                        loadHelper.AssureLibraryLoadedWithDependencies(id.InstallationLibrary, true, placeholdersToDefine);
                        CheckForLocalizationProblems(id.InstallationLibrary, id.TypeName, id.GenericElementTree, messageStorage);
                    }

                    foreach (IVisualElementInputInformation id in profile._Content.Inputs)
                    {
                        // must be done on main thread for every type!
                        loadHelper.AssureLibraryLoadedWithDependencies(id.InstallationLibrary, true, placeholdersToDefine);
                        CheckForLocalizationProblems(id.InstallationLibrary, id.TypeName, id.GenericInputTree, messageStorage);
                    }

                    // must be called, otherwise interface parse for lib project not updated ( AST ), knows nothing about library
                    loadHelper.FinishLoadAllProjects(null);
                }
                //Handling IVisualElementMessage
                messageStorage.ForEach(msg =>
                {
                    // Only messages implementing IMessageCanAddObjectPrefix are changed; all
                    // others are returned as they are.
                    if (msg is IMessageCanAddObjectPrefix tempMsg)
                    {
                        tempMsg.PrefixIfPossible();
                    }
                });
            }
            finally
            {
                loadHelper.UndoAll();
            }

            messages = messageStorage;

            Severity maxSeverity = Utilities.GetMostFatalSeverity(messageStorage);
            return (maxSeverity <= Severity.Error);
        }

        #endregion // IVisualElementRepository4 members

        #region IVisualElementRepository5 members

        /// <summary>
        /// Falls back to a new empty categories map when no profile is active, so callers never
        /// receive null.
        /// </summary>
        public IPredefinedPropertyCategories PredefinedCategories
        {
            get
            {
                RepositoryProfile repos = ActiveProfileIf;

                if (repos == null)
                    return new PredefinedPropertiesCategoriesMap();

                return repos._Content.CategoriesMap;
            }
        }

        #endregion // IVisualElementRepository5 members


        #region IVisualElementRepository6 members
        /// <exception cref="ArgumentNullException">repository is null</exception>
        /// <exception cref="RepositoryElementExistsException">Element exists with another version</exception>
        /// <exception cref="ArgumentException">src IS NOT of type RepositorySource</exception>
        /// <exception cref="MainLibraryNotDeterminedException"/>
        /// <exception cref="RepositoryOperationCancelledException">Canceled by validator</exception>
        /// <exception cref="VisualElementRepositoryElementNotFoundException">Element not found in loaded library</exception>
        /// <exception cref="VisualElementRepositoryNoVisuElementException">Element is no valid VisuElement</exception>
        /// <exception cref="VisualElementRepositoryObsoleteVersionException">The element is already installed in a newer version</exception>
        /// <exception cref="VisualElementRepositoryVersionMismatchException">The element is already installed in the repository source
        /// with another version</exception>
        public void InstallElement(IRepositorySource repository, string stProfileName, string stLibrary, string stMainLibrary, string stElementPouName, Dictionary<string, string> dictOptElementLibraryPlaceholderDefinitions)
        {
            // Copies the optional placeholder map into definitions seeded with the main library,
            // and AddIfNew leaves a key that is already defined unchanged. Without a map, null
            // definitions reach DoInstallElement, which then builds its definitions from the main
            // library and profile alone. Company, extension and version are empty strings, because
            // they are only checked in extension mode.
            LibraryPlaceholderDefinitions placeholderDefinitions = null;
            if (dictOptElementLibraryPlaceholderDefinitions != null)
            {
                placeholderDefinitions = new LibraryPlaceholderDefinitions(stMainLibrary);
                foreach (KeyValuePair<string, string> kvp in dictOptElementLibraryPlaceholderDefinitions)
                    placeholderDefinitions.AddIfNew(kvp.Key, kvp.Value);
            }

            DoInstallElement(repository, stProfileName, stLibrary, stMainLibrary, placeholderDefinitions, stElementPouName,
                string.Empty /* stCompany */, string.Empty /* stExtension */, string.Empty /* stVersion */, false /* bExtension */);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Checks the generic input tree for localization problems and adds the messages to the
        /// alList if necessary.
        /// </summary>
        /// <exception cref="VisualElementRepositoryNoVisuElementException">The signature could not be found when loading the necessary libraries.</exception>
        private void CheckForLocalizationProblems(String stLibId, String stTypeSignature, ITypeNodeTree tnt, List<IMessage> lstMessages)
        {
            // The lookup returns both the signature and the precompile context it is valid in. The
            // checker needs both, so a missing one is reported as a single message instead of an
            // exception.
            IPreCompileContext ctx; //Out: the context, in which the returned signature is valid
            ISignature sig = Utilities.FindSignatureInLibrary(stLibId, stTypeSignature, out ctx);
            if (ctx == null || sig == null)
            {
                // no more information available for cross-lib errors!
                lstMessages.Add(new VisualElementRepositoryMessage(String.Format(Strings.SignatureNotFound, stTypeSignature)));
                return;
            }

            LocalizationChecker lc = new LocalizationChecker(tnt, stLibId, sig, ctx);
            lstMessages.AddRange(lc.Check().GetResultingMessages());
        }

        /// <summary>
        /// Finds in both the profile and the previous profile the library titled VisuElemBase, in
        /// any case, and formats its display name as 'Title, Version (Company)'. If several
        /// libraries match, the last one wins; if none does, the name stays empty. Each base
        /// library is loaded in its own placeholder scope, then the generator produces the
        /// interface text from the two names, and the helper is undone afterwards.
        /// </summary>
        public String CreatePublicElementInterface(IRepositorySource repository, String stProfile, string stPrevProfile, bool bOnlyComment,
            out string stVisuElemBaseLibrary, out string stPrevVisuElemBaseLibrary)
        {
            /// <exception cref="ArgumentException">profile IS null<para/>prev profile is not <c>null</c> and not the same type as <paramref name="stProfile"/></exception>
            /// <exception cref="ProfileNotAvailableException">Profile is not available in repository</exception>

            RepositorySource src = repository as RepositorySource;
            if (src == null)
                throw new ArgumentException("wrong type", "src");

            if (stProfile == null)
                throw new ArgumentException("stProfile");

            // Get actual profile and update its information
            RepositoryProfile profile = src.FindProfileByName(stProfile);
            if (profile == null)
                throw new ProfileNotAvailableException(stProfile, src);

            // Get profile to compare with and update its information
            RepositoryProfile prevProfile = src.FindProfileByName(stPrevProfile);
            if (prevProfile == null)
                throw new ProfileNotAvailableException(stPrevProfile, src);

            String stMainLibrary = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);
            stVisuElemBaseLibrary = string.Empty;
            foreach (IVisualizationLibrary lib in profile.Profile.Libraries)
            {
                if (lib.Title.ToLowerInvariant().Equals("visuelembase"))
                {
                    // For a library titled VisuElemBase with version 1.0 from company Co, this
                    // yields 'VisuElemBase, 1.0 (Co)'.
                    stVisuElemBaseLibrary = lib.Title + ", " + lib.Version + " (" + lib.Company + ")";
                }
            }

            // Same for prev profile
            String stPrevMainLibrary = Utilities.GetMainLibraryDisplayNameFromProfile(prevProfile.Profile);
            stPrevVisuElemBaseLibrary = string.Empty;
            foreach (IVisualizationLibrary lib in prevProfile.Profile.Libraries)
            {
                if (lib.Title.ToLowerInvariant().Equals("visuelembase"))
                {
                    stPrevVisuElemBaseLibrary = lib.Title + ", " + lib.Version + " (" + lib.Company + ")";
                }
            }

            LoadingStuffHelper loadHelper = new LoadingStuffHelper();
            LibraryPlaceholderDefinitions placeholdersToDefine = new LibraryPlaceholderDefinitions(stMainLibrary, profile._Profile);
            LibraryPlaceholderDefinitions placeholdersToDefineForPrev = new LibraryPlaceholderDefinitions(stPrevMainLibrary, prevProfile._Profile);
            try
            {
                // The current profile's base library is loaded in its own placeholder scope, which
                // closes before the previous profile's scope opens, so each resolves against its
                // own profile's definitions. Both stay loaded in the single helper until the
                // finally.
                using (DuringInstallationHelper helper = new DuringInstallationHelper(placeholdersToDefine))
                {
                    loadHelper.AssureLibraryLoadedWithDependencies(stVisuElemBaseLibrary, true, placeholdersToDefine);
                    loadHelper.FinishLoadAllProjects(null);
                }

                using (DuringInstallationHelper helper = new DuringInstallationHelper(placeholdersToDefineForPrev))
                {
                    loadHelper.AssureLibraryLoadedWithDependencies(stPrevVisuElemBaseLibrary, true, placeholdersToDefineForPrev);
                    loadHelper.FinishLoadAllProjects(null);
                }

                ConversionApplicationGenerator generator = new ConversionApplicationGenerator(null);

                return generator.CreatePublicElementInterface(stVisuElemBaseLibrary, stPrevVisuElemBaseLibrary, bOnlyComment);
            }
            finally
            {
                loadHelper.UndoAll();
            }
        }

        #endregion

        #region copy directory in extensions

        /// <summary>
        /// Copy files from source directory to the destination directory. 
        /// </summary>
        bool CopyDirectory(string strSource, string strDestination)
        {
            // Copies the files of strSource into strDestination and then recurses into each
            // subdirectory. Returns false without copying when either path is empty or the source
            // folder does not exist; the destination folder is created when absent.
            bool result = true;

            // Check input arguments - should not be an empty string.
            if (string.IsNullOrEmpty(strSource)
                || string.IsNullOrEmpty(strDestination))
            {
                return false;
            }

            // Check existing of source
            if (!System.IO.Directory.Exists(strSource))
                return false;

            // Check and create the destination folder - if folder not exists.
            if (System.IO.Directory.Exists(strDestination) == false)
                System.IO.Directory.CreateDirectory(strDestination);

            // Copy the files at from the source to the destination.
            foreach (string s in System.IO.Directory.GetFiles(strSource))
            {
                string destFile = System.IO.Path.Combine(strDestination, System.IO.Path.GetFileName(s));
                // Overwrite is requested, so files already present in the destination are
                // replaced.
                AuthFile.Copy(s, destFile, true);
            }

            // Now copy all the sub directoreis.
            foreach (string subdir in System.IO.Directory.GetDirectories(strSource))
            {
                string destSubDir = System.IO.Path.Combine(strDestination, System.IO.Path.GetFileName(subdir));
                result = CopyDirectory(subdir, destSubDir);
            }
            return result;
        }

        #endregion

        #region IVisualElementRepository6 members

        /// <exception cref="ArgumentNullException">repository IS null<para/>profileToPluginTo IS null<para/>extension IS null<para/>identification IS null</exception>
        /// <exception cref="RepositoryOperationCancelledException">Canceled by validator</exception>
        /// <exception cref="ArgumentException">wrong type</exception>
        /// <exception cref="ProfileNotAvailableException">Profile is not available in repository</exception>
        public void UninstallElementFromExtension(IRepositorySource repository, IVisualizationProfile3 profileToLink, IVisualizationExtension extension, IVisualElementIdentification identification)
        {
            // Finds the target extension profile through GetVisuExtension, which also relinks it
            // to profileToLink and throws ExtensionElementInProfileException if the linked profile
            // itself contains the element's type. It then runs the normal uninstall with that
            // extension profile, including the veto event and deferral.
            if (repository == null)
                throw new ArgumentNullException("repository");

            if (!(repository is RepositorySource))
                throw new ArgumentException("wrong type", "repository");

            if (profileToLink == null)
                throw new ArgumentNullException("profileToLink");
            if (extension == null)
                throw new ArgumentNullException("extension");
            if (identification == null)
                throw new ArgumentNullException("identification");

            RepositorySource src = (RepositorySource)repository;
            VisualizationProfile thisProfile = GetVisuExtension(src, profileToLink.Name,
                identification.TypeName, identification.Name, extension.Company, extension.Name, extension.Version);

            UninstallElement(repository, thisProfile, identification);
        }
        #endregion


        /// <summary>
        /// Defers an error message until the UI is ready. The constructor subscribes ShowMessage to
        /// UIReady, and ShowMessage displays the text once, unsubscribes and clears the static
        /// reference. Constructing an instance is enough; callers do not keep it.
        /// </summary>
        [DebuggerDisplay("{_stMsg}")]
        class UIReadyDelayedErrorMessage
        {
            String _stMsg;
            /// <summary>
            /// Keeps a reference to self to avoid garbage collection of the delegate.
            /// </summary>
            static UIReadyDelayedErrorMessage s_msg;

            /// <summary>
            /// Items are deleted on first show
            /// </summary>
            public UIReadyDelayedErrorMessage(String st)
            {
                _stMsg = st;
                APEnvironment.Engine.UIReady += ShowMessage;

                s_msg = this;
            }

            void ShowMessage()
            {
                // The second argument is a fixed key passed to the message service together with
                // the text.
                APEnvironment.MessageService.Error(_stMsg, "VisualElemRepository_UIReady_Error");
                APEnvironment.Engine.UIReady -= ShowMessage;

                s_msg = null;
            }
        }
        /// <summary>
        /// Names of the generic functions this repository answers; CallFunction and
        /// IsFunctionAvailable compare incoming names against them.
        /// </summary>
        static class GenericMethodNames
        {
            public const string GetTypesMapNoParam = "GetTypesMapNoParam";
        }

    }
}
