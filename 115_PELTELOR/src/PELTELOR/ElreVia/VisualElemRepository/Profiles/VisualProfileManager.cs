/*
 * Keeps the single manager of visualization profiles and profile extensions: it holds the lists of
 * installed ones, caches which profile and extensions the primary project uses, and writes changes
 * back to the project options. AssureLoaded fills that cache lazily from the options; it is
 * reached through the ActiveProfile and ActiveExtensions getters and through the
 * primary-project-switched handler. Project switches, device updates and outside edits of the
 * option drop the cache again. Setting ActiveProfile or ActiveExtensions raises a cancellable
 * before-event, updates the cache and the options object, runs the profile-changing tasks and then
 * raises an after-event. Flags set by conversion, import and new-project command events decide
 * which profile a project without a stored one receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualElemRepository;
using System.Diagnostics;


namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// Implementation of the Visualization Profiles Manager
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager")]
    [TypeGuid("{9596E870-534E-48c7-BD9F-0355EE135199}")]
    public class VisualProfileManager : IVisualizationProfileManager6, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Cache entry for the profile of one project. Profile is the installed profile instance in
        /// use, and LoadedProfile is what the options named when the entry was built. The
        /// constructor sets both to profileActive when an installed instance was found; otherwise
        /// Profile stays null and LoadedProfile keeps the options profile.
        /// </summary>
        private class ActiveProfileInfo
        {
            private int _iProjectHandle;
            private IVisualizationProfile _profileLoaded = null;
            private IVisualizationProfile _profile;                         // associated profile in the project system
            /// <summary>
            /// Raw option text read at load time. OnOptionChanged compares it with the current raw
            /// value to detect changes made outside this class.
            /// </summary>
            private string _loadedRawValue = null;

            /// <summary>
            /// iProjectHandle ties the entry to one project, so AssureLoaded and
            /// OnBeforePrimaryProjectSwitched can tell when the cache belongs to another project.
            /// </summary>
            public ActiveProfileInfo(int iProjectHandle, IVisualizationProfile profileActive, IVisualizationProfile profileLoaded, string loadedRawValue)
            {
                _iProjectHandle = iProjectHandle;
                _loadedRawValue = loadedRawValue;
                if (profileActive != null)
                   _profileLoaded = _profile = profileActive;
                else
                    _profileLoaded = profileLoaded;
            }

            public string LoadedProfileRawValue
            { get { return _loadedRawValue; } }
            /// <summary>
            /// Can be set to null or to another profile after construction, while LoadedProfile
            /// never changes for the life of the entry.
            /// </summary>
            public IVisualizationProfile Profile
            { 
                get 
                {
                    return _profile;
                }
                set
                {
                    _profile = value;
                }
            }

            public IVisualizationProfile LoadedProfile
            { get { return _profileLoaded; } }
            public int ProjectHandle
            {
                get
                {
                    return _iProjectHandle;
                }
            }
        }

        /// <summary>
        /// Cache entry for the extensions of one project, built the same way as ActiveProfileInfo
        /// but holding arrays. Extensions can be replaced later by the ActiveExtensions setter,
        /// while LoadedExtensions keeps what was in place at load time.
        /// </summary>
        private class ActiveExtensionsInfo
        {
            private int _iProjectHandle;
            private IVisualizationProfile[] _extensionsLoaded = null;
            private IVisualizationProfile[] _extensions;                         // associated profile in the project system
            /// <summary>
            /// Raw option text of the extensions, compared by OnOptionChanged against
            /// OptionsHelper.ActiveExtensionsRawValue.
            /// </summary>
            private string _loadedRawValue = null;

            public ActiveExtensionsInfo(int iProjectHandle, IVisualizationProfile[] extensionsActive, IVisualizationProfile[] extensionsLoaded, string loadedRawValue)
            {
                _iProjectHandle = iProjectHandle;
                _loadedRawValue = loadedRawValue;
                if (extensionsActive != null) // we have changed the selection, take these extensions as loaded ones
                    _extensionsLoaded = _extensions = extensionsActive;
                else
                    _extensionsLoaded = extensionsLoaded;
            }

            /// <summary>
            /// String representation of what's in the project options.
            /// </summary>
            public string LoadedExtensionsRawValue
            { get { return _loadedRawValue; } }
            public IVisualizationProfile[] Extensions
            {
                get
                {
                    return _extensions;
                }
                set
                {
                    _extensions = value;
                }
            }

            public IVisualizationProfile[] LoadedExtensions
            { get { return _extensionsLoaded; } }
            public int ProjectHandle
            {
                get
                {
                    return _iProjectHandle;
                }
            }
        }

        /// <summary>Stores the singleton instance of the visualization profiles manager.</summary>
        private static VisualProfileManager s_Singleton;

        /// <summary>
        /// Installed profiles, filled through AddProfile and emptied through RemoveProfile or
        /// Clear. The order of this list does not matter, because the lookups either scan all of it
        /// or sort a copy.
        /// </summary>
        private List<IVisualizationProfile> _availableProfiles = new List<IVisualizationProfile>();
        
        /// <summary>
        /// Installed extensions, filled through AddExtension. Most readers cast each entry to
        /// VisualizationProfile.
        /// </summary>
        private List<IVisualizationProfile> _availableExtensions = new List<IVisualizationProfile>();
        
        /// <summary>
        /// Each WeakMulticastDelegate field below backs one public event. It is combined in the add
        /// accessor, removed in the remove accessor and invoked by the matching Raise method with
        /// the arguments sender and event args.
        /// </summary>
        private WeakMulticastDelegate _ehProfileChanging;
        
        private WeakMulticastDelegate _ehExtensionsChanging;
        
        private WeakMulticastDelegate _ehProfileChanged;
        
        private WeakMulticastDelegate _ehExtensionsChanged;

        private WeakMulticastDelegate _ehProfileAdded;

        private WeakMulticastDelegate _ehProfileRemoved;

        private WeakMulticastDelegate _ehActiveProfileInformationLoaded;

        /// <summary>Stores the profile currently assigned to the active project.</summary>
        private ActiveProfileInfo _activeProfileInfo;

        /// <summary>
        /// Extension counterpart of _activeProfileInfo. It is cleared separately, for example by
        /// OnDeviceUpdated, so extensions can be reloaded without reloading the profile.
        /// </summary>
        private ActiveExtensionsInfo _activeExtensionsInfo;

        /// <summary>
        /// True only while OnPrimaryProjectSwitched writes an automatically chosen profile through
        /// the ActiveProfile setter. RaiseAfterActiveProfileChanged reads it to pick the message
        /// text.
        /// </summary>
        private bool _bAutomaticallyAssigningActiveProfile = false;

        /// <summary>
        /// When true, OnPrimaryProjectSwitched keeps the profile chosen by AssureLoaded in the
        /// cache only and does not write it to the options.
        /// </summary>
        private bool _bPreventAutomaticalProfileAssignment = false;

        /// <summary>
        /// True between the BeforeProjectConversion and AfterProjectConversion events. During this
        /// time the ActiveProfile and ActiveExtensions getters bypass the cache and the
        /// open-project check.
        /// </summary>
        private bool _bDuringImporting = false;

        /// <summary>
        /// Time at which conversion finished. ImportingProject measures its ten-second window from
        /// this value.
        /// </summary>
        private DateTime _dtObjectManagerImportFinished;

        /// <summary>
        /// Set after a conversion and cleared by the engine ProjectImported event. Together with
        /// the timestamp, it stops AssureLoaded from prompting for a project that was just
        /// converted.
        /// </summary>
        private bool _bProjectImported = false;

        /// <summary>
        /// True while the file-new command executes. A project being created therefore gets the
        /// FindNewestProfile result without the prompt.
        /// </summary>
        private bool _bDuringCreatingProject = false;

        /// <summary>
        /// Set by AssureLoaded when it had to pick a profile itself. OnPrimaryProjectSwitched reads
        /// it and clears it in every case.
        /// </summary>
        private bool _bHaveToDoProfileAssignment = false;

        /// <summary>
        /// True while a setter writes the options. This makes OnOptionChanged ignore the option
        /// change the setter caused itself, instead of reloading the cache in the middle of the
        /// change.
        /// </summary>
        private bool _duringProfileModification = false;
        /// <summary>
        /// Dictionary: Profile.Project --> Profile.Compatibility
        /// </summary>
        private Dictionary<VisualizationProfile, VisualizationProfile> _dictCompatibilityProfiles = new Dictionary<VisualizationProfile, VisualizationProfile>();
        /// <summary>
        /// Maps a project handle to a bool.
        /// </summary>
        private Dictionary<int, bool> _dictContainsVisualizationCache = new Dictionary<int, bool>();

        /// <summary>
        /// Constructs the singleton instance of the visualization profiles manager. 
        /// Do not call the constructor directly: Access Singleton instead!
        /// </summary>
        public VisualProfileManager()
        {
            // A second instance throws, so the first instance stays the only one reachable through
            // Singleton.
            if (s_Singleton != null)
                throw new InvalidOperationException("Only one instance of the VisualProfileManager allowed");

            s_Singleton = this;
        }

        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// Called once all system instances exist, which is why the subscriptions are made here and
        /// not in the constructor. The optional interfaces are tested with is, so on a host without
        /// them those events are simply not watched.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnBeforePrimaryProjectSwitched;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            if (APEnvironment.Engine.Projects is IProjects2)
                (APEnvironment.Engine.Projects as IProjects2).ProjectImported += OnEngineProjectImported;
            if (APEnvironment.ObjectMgr.ProjectConverterFactoryManager is IProjectConverterFactoryManager2)
            {
                (APEnvironment.ObjectMgr.ProjectConverterFactoryManager as IProjectConverterFactoryManager2).BeforeProjectConversion += OnBeforeProjectConversion;
                (APEnvironment.ObjectMgr.ProjectConverterFactoryManager as IProjectConverterFactoryManager2).AfterProjectConversion += OnAfterProjectConversion;
            }
            if (APEnvironment.Engine.CommandManager is ICommandManager3)
            {
                (APEnvironment.Engine.CommandManager as ICommandManager3).CommandExecuting += OnCommandExecuting;
                (APEnvironment.Engine.CommandManager as ICommandManager3).CommandExecuted += OnCommandExecuted;
            }

            // OptionCreated is routed to the same handler as OptionChanged, so a newly created
            // profile option is checked like an edited one.
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            APEnvironment.OptionStorage.OptionCreated += OnOptionChanged;

            // A culture change only invalidates localized content of profiles that are already
            // loaded; see InvalidateLoadedLocalizations.
            ComponentManager.Singleton.EffectiveCultureChanged += OnEffectiveCultureChanged;
            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
        }

        #endregion

        #region IVisualizationProfileManager Members

        /// <summary>
        /// Returns a list of all available profiles. The FindProfileInstance-method can be used to map 
        /// the profiles to priject-specific available profiles.
        /// </summary>
        public IVisualizationProfile[] AvailableProfiles
        {
            // Returns a new array on each call, so callers cannot change the internal list through
            // it.
            get
            {
                return _availableProfiles.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the currently active profile of the project system. Only possible when project is active!
        /// </summary>
        public IVisualizationProfile ActiveProfile
        {
            get
            {
                // During conversion the result comes from FindNewestProfile on every call. Neither
                // the cache nor an open project is needed, and nothing is stored.
                if (_bDuringImporting)
                    return FindNewestProfile(); // during converting don't show projects the old profile
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("Access to the ActiveProfile is only allowed when there is an open project");
                // Loads the cache for the primary project if it is missing or belongs to another
                // handle. The result can still be null when no profile is installed.
                this.AssureLoaded(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                return _activeProfileInfo.Profile;
            }
            set
            {
                // Requires the cache to exist already, so a set before AssureLoaded has run throws
                // instead of loading.
                if (APEnvironment.Engine.Projects.PrimaryProject == null || _activeProfileInfo == null)
                    throw new InvalidOperationException("Set-Access to the ActiveProfile is only allowed when there is an open project and after the primaryprojectswitched event");
                if (value == null)
                    throw new ArgumentNullException("ActiveProfile");
                if (!(value is VisualizationProfile))
                    throw new ArgumentException("Wrong type passed to ActiveProfile. The internal type must be used!");
                Debug.Assert(_activeProfileInfo != null);
                // Reference equality is checked first. The second test treats an equal profile
                // with the same compatibility flag as no change, so writing back an equivalent
                // instance runs no tasks and raises no events.
                if (_activeProfileInfo.Profile == value)
                    return;
                if (_activeProfileInfo.Profile is VisualizationProfile && (_activeProfileInfo.Profile as VisualizationProfile).IsEqual(value, true) && (_activeProfileInfo.Profile as VisualizationProfile).CompatibilityProfile == (value as VisualizationProfile).CompatibilityProfile)
                    return;
                // Rejects a profile whose plugin constraints the installation does not meet,
                // before any event is raised or any state is touched.
                if (!IsProfileValidForCurrentInstallation(value as VisualizationProfile))
                    throw new ProfileNotValidDueToVersionConstraints(value.Name);

                // Determined before the change, so the tasks and the after-event both see whether
                // the project had visualizations beforehand.
                bool bContainsVisualizations = ContainsVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                // Handlers may cancel the change by setting CancelException; it is thrown from
                // here, so nothing has been changed yet.
                RaiseBeforeActiveProfileChanging(value);

                bool bResult = false;

                IVisualizationProfile oldProfile = _activeProfileInfo.Profile;
                IMetaObject objectToModify = null;
                try
                {
                    // The cache is updated before the options object is requested, so code that
                    // reads ActiveProfile while the options are modified already sees the new
                    // profile. The catch block restores the old one.
                    _activeProfileInfo.Profile = value;                 // remember change in cache, in case options-must also be changed
                    _duringProfileModification = true;
                    objectToModify = OptionsHelper.GetOptionsObjectToModify();
                    OptionsHelper.SetActiveProfile(value, objectToModify);
                    // With no previous cached profile, for example after OnPrimaryProjectSwitched
                    // nulled it, the tasks compare against the profile that was loaded from the
                    // options instead.
                    IVisualizationProfile oldVisualObjectProfile = oldProfile != null ? oldProfile : _activeProfileInfo.LoadedProfile;
                    ProfileChangingDoWork(oldVisualObjectProfile as VisualizationProfile, value as VisualizationProfile, bContainsVisualizations);
                    bResult = true;
                }
                catch
                {
                    _activeProfileInfo.Profile = oldProfile;            // restore old profile in cache
                    throw;
                }
                finally
                {
                    // The options object is always handed back. bResult is true only when every
                    // step succeeded, so the modification is committed on success and not on
                    // failure.
                    if (objectToModify != null)
                        APEnvironment.ObjectMgr.SetObject(objectToModify, bResult, null);
                    _duringProfileModification = false;
                }
                // Only reached on success. oldProfile is the cached value from before the change
                // and may be null.
                RaiseAfterActiveProfileChanged(oldProfile, bContainsVisualizations);
            }
        }

        /// <summary>
        /// Always reports false, and its setter discards the value.
        /// </summary>
        public bool AlwaysUseNewest
        {
            get
            {
                return false;
            }
            set
            {
                // ignore
            }
        }

        /// <summary>
        /// Returns the profile actually loaded for the active project. 
        /// During automatical update, LoadedProfile may differ to ActiveProfile for some moments.
        /// </summary>
        public IVisualizationProfile LoadedProfile
        {
            get
            {
                // Unlike ActiveProfile, this getter never loads anything. It returns null (and
                // fails in debug builds) when the cache is empty.
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("Access to the LoadedProfile is only allowed when there is an open project");
                if (_activeProfileInfo == null)
                {
                    Debug.Fail("ActiveProfile not loaded 2");
                    return null;
                }
                return _activeProfileInfo.LoadedProfile;
            }
        }

        /// <summary>
        /// Adds the placeholder libraries of the active profile and of each active extension, for
        /// both the project and the given application.
        /// </summary>
        public void AddNecessaryLibraries(Guid gdParentApplication)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException("Access to the AddNecessaryLibraries is only allowed when there is an open project");
            // Returns quietly when no profile is cached yet. Otherwise the ActiveProfile getter
            // used below could load the cache and might prompt the user.
            if (ActiveProfileNoAutomaticAssign == null)
                return;
            Debug.Assert(this.ActiveProfile != null);
            AddNecessaryLibraries(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdParentApplication, _ActiveProfile);
            if( ActiveExtensions != null )
                foreach(IVisualizationProfile profExt in ActiveExtensions)
                    AddNecessaryLibraries(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdParentApplication, profExt);
        }

        /// <summary>
        /// Uses the FindNewestProfile result instead of the project's own profile. The static
        /// resolver flag is reset in the finally block even when adding throws, so it cannot stay
        /// on for later callers.
        /// </summary>
        public void AddNecessaryLibrariesFromNewestProfile(int iProjectHandle, Guid gdParentApplication)
        {
            IVisualizationProfile profile = this.FindNewestProfile();
            if (profile == null)
                throw new InvalidOperationException("Access to the AddNecessaryLibraries is only allowed with a valid newest profile");
            try
            {
                VisuLibraryResolver.UseDefaultLibraryResolution = true;
                AddNecessaryLibraries(iProjectHandle, gdParentApplication, profile);
            }
            finally
            {
                VisuLibraryResolver.UseDefaultLibraryResolution = false;
            }
        }

        /// <summary>
        /// Adds all necessary libraries including the data types library.
        /// </summary>
        /// <param name="iProjectHandle"></param>
        /// <param name="gdParentApplication"></param>
        /// <param name="profile"></param>
        public void AddNecessaryLibraries(int iProjectHandle, Guid gdParentApplication, IVisualizationProfile profile)
        {
            // Visual element libraries themselves get no profile libraries added.
            if (Utilities.IsVisualElementLibrary(iProjectHandle))
                return;
            VisualizationProfile pro = profile as VisualizationProfile;
            // Legacy profiles bring no placeholder list. Their libraries are collected from the
            // repository content and loaded directly.
            if (pro is LegacyProfile)
            {
                AddLegacyLibraries(iProjectHandle, pro.RepositoryProfileInternal);
                return;
            }

            // Compatibility profiles add nothing.
            if (pro.CompatibilityProfile)
                return;

            System.Collections.Generic.ICollection<SingleLibraryInformation> libs = pro.ProfileInfo.Libraries._Libraries;
            // Libraries can go to two managers. The project-wide one (Guid.Empty) is skipped when
            // the project forbids pool objects. The application's own one is used only when the
            // profile uses device placeholders and a parent application was given. With pool
            // objects allowed and device placeholders used, both receive the libraries.
            if (libs.Count > 0)
            {
                if (!Utilities.GetNoPoolObjectsProjectSpecific(iProjectHandle, true))
                    AddNecessaryLibraries(libs, iProjectHandle, Guid.Empty);
                if (pro.ProfileInfo.DevicePlaceholdersUsed && gdParentApplication != Guid.Empty)
                    AddNecessaryLibraries(libs, iProjectHandle, gdParentApplication);
            }
        }

        /// <summary>
        /// Obtains the guid of the library manager for the project or application, creating one
        /// through LibraryUtils if needed, and inserts the libraries as placeholders.
        /// </summary>
        private void AddNecessaryLibraries(ICollection<SingleLibraryInformation> libs, int iProjectHandle, Guid gdParentApplication)
        {
            Guid guidLibMan;
            LibraryUtils.AssureLibraryManager(iProjectHandle, gdParentApplication, out guidLibMan);

            // The object is only opened for modification when at least one needed placeholder is
            // missing, so a project that already has all of them is not modified.
            if (HaveToAddLibraries(libs, iProjectHandle, guidLibMan))
            {
                IMetaObject objectToModify = null;
                bool bResult = false;
                try
                {
                    objectToModify = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, guidLibMan);

                    foreach (SingleLibraryInformation libInf in libs)
                    {
                        // LibraryToInsert filters libraries per entry. The same filter is applied
                        // in HaveToAddLibraries, so both agree on which libraries count.
                        if (LibraryUtils.LibraryToInsert(libInf))
                            LibraryUtils.AddLibraryAsPlaceholder(objectToModify.Object as ILibManObject, libInf, false);
                    }
                    bResult = true;
                }
                finally
                {
                    // The object is always handed back, and the change is committed only if every
                    // library was added.
                    if (objectToModify != null)
                        APEnvironment.ObjectMgr.SetObject(objectToModify, bResult, null);
                }
            }
        }

        private void AddLegacyLibraries(int iProjectHandle, RepositoryProfile reposProfile)
        {
            // A legacy profile without repository data adds nothing.
            if (reposProfile == null)
                return;
            // The SortedList serves as a set of library names, so a library used by several
            // elements or inputs is loaded once, in the list's key order.
            SortedList libs = new SortedList();

            foreach (IVisualElementIdentification ident in reposProfile.Content.Elements)
            {
                if (!libs.Contains(ident.InstallationLibrary))
                    libs.Add(ident.InstallationLibrary, null);
            }

            foreach (IVisualElementInputInformation input in reposProfile.Content.Inputs)
            {
                if (!libs.Contains(input.InstallationLibrary))
                    libs.Add(input.InstallationLibrary, null);
            }

            foreach (string strLibrary in libs.Keys)
            {
                APEnvironment.LibraryLoader.LoadSystemLibrary(strLibrary, iProjectHandle, Guid.Empty);
            }
        }

        /// Test, if libs must be inserted into libman. 
        /// This is the case if one of the libs can't be found.
        private bool HaveToAddLibraries(System.Collections.Generic.ICollection<SingleLibraryInformation> necessaryLibs, int nProjectHandle, Guid gdLibMan)
        {
            // Reads the library manager without opening it for modification.
            ILibManItem[] libs = (APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdLibMan).Object as ILibManObject).GetAllLibraries(false);
            foreach (SingleLibraryInformation necessaryLib in necessaryLibs)
            {
                if (LibraryUtils.LibraryToInsert(necessaryLib))
                {
                    bool bFound = false;
                    foreach (ILibManItem lib in libs)
                    {
                        IPlaceholderLibManItem2 placeholderItem2 = lib as IPlaceholderLibManItem2;
                        if (placeholderItem2 != null && placeholderItem2.PlaceholderName.Equals(necessaryLib.PlaceholderName, StringComparison.OrdinalIgnoreCase))
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        return true;
                    }
                   
                }
            }
            return false;
        }
        /// <summary>
        /// Indicates if the profiles have already been loaded for the active project. This is always true, expect a 
        /// loading thread is currently executing LoadFromOptions but isn't completed.
        /// </summary>
        public bool ProfileInformationLoaded
        {
            get
            {
                // False until AssureLoaded has built the profile cache, and false again after a
                // project switch or an outside option change clears it.
                return _activeProfileInfo != null;
            }
        }

        /// <summary>Adds an event handler to the event that occurs before the active profile or the profile settings are about to be changed for an object.</summary>
        public event VisualizationProfileChangingEventHandler BeforeActiveProfileChanging
        {
            // The event accessors below all follow this pattern. Adding a handler combines it into
            // the field through CombineUnique, removing it uses Remove, and the Raise method for
            // that event invokes whatever is stored.
            add
            {
                _ehProfileChanging = WeakMulticastDelegate.CombineUnique(_ehProfileChanging, value);
            }
            remove
            {
                _ehProfileChanging = WeakMulticastDelegate.Remove(_ehProfileChanging, value);
            }
        }

        /// <summary>Adds an event handler to the event that occurs before the active extensions or the profile settings are about to be changed for an object.</summary>
        public event VisualizationExtensionsChangingEventHandler BeforeActiveExtensionsChanging
        {
            add
            {
                _ehExtensionsChanging = WeakMulticastDelegate.CombineUnique(_ehExtensionsChanging, value);
            }
            remove
            {
                _ehExtensionsChanging = WeakMulticastDelegate.Remove(_ehExtensionsChanging, value);
            }
        }

        /// <summary>Adds an event handler to the event that occurs after the active profile or the profile settings have been changed for an object.</summary>
        public event VisualizationProfileChangedEventHandler AfterActiveProfileChanged
        {
            add
            {
                _ehProfileChanged = WeakMulticastDelegate.CombineUnique(_ehProfileChanged, value);
            }
            remove
            {
                _ehProfileChanged = WeakMulticastDelegate.Remove(_ehProfileChanged, value);
            }
        }

        /// <summary>Adds an event handler to the event that occurs after the active extensions profile or the profile settings have been changed for an object.</summary>
        public event VisualizationExtensionsChangedEventHandler AfterActiveExtensionsChanged
        {
            add
            {
                _ehExtensionsChanged = WeakMulticastDelegate.CombineUnique(_ehExtensionsChanged, value);
            }
            remove
            {
                _ehExtensionsChanged = WeakMulticastDelegate.Remove(_ehExtensionsChanged, value);
            }
        }

        /// <summary>Adds an event handler to the event that occurs when a profile has been added.</summary>
        public event VisualizationProfileEventHandler ProfileAdded
        {
            add
            {
                _ehProfileAdded = WeakMulticastDelegate.CombineUnique(_ehProfileAdded, value);
            }
            remove
            {
                _ehProfileAdded = WeakMulticastDelegate.Remove(_ehProfileAdded, value);
            }
        }

        /// <summary>Adds an event handler to the event that occurs when a profile has been removed.</summary>
        public event VisualizationProfileEventHandler ProfileRemoved
        {
            add
            {
                _ehProfileRemoved = WeakMulticastDelegate.CombineUnique(_ehProfileRemoved, value);
            }
            remove
            {
                _ehProfileRemoved = WeakMulticastDelegate.Remove(_ehProfileRemoved, value);
            }
        }
        /// <summary>
        /// Gets sent after the profile-informations were loaded.
        /// </summary>
        public event VisualizationProfileEventHandler ActiveProfileInformationLoaded
        {
            add
            {
                _ehActiveProfileInformationLoaded = PELTELOR.ElreVia.Utilities.WeakMulticastDelegate.CombineUnique(_ehActiveProfileInformationLoaded, value);
            }
            remove
            {
                _ehActiveProfileInformationLoaded = PELTELOR.ElreVia.Utilities.WeakMulticastDelegate.Remove(_ehActiveProfileInformationLoaded, value);
            }
        }

        /// <summary>Modifies the specified visualization to be compatible with the specified profile. Necessary placeholder libraries are not automatically added.</summary>
        public void ExecuteUpdates(IVisualObject visu, IVisualizationProfile currentObjectProfile, IVisualizationProfile destinationProfile)
        {
            // With no destination profile, the profile cached for the primary project is used.
            // That requires both an open project and a cached profile.
            if (visu == null)
                throw new ArgumentNullException("visu");
            if (destinationProfile == null)
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("Missing primary project");
                if (_activeProfileInfo.Profile == null)
                    throw new InvalidOperationException("Missing active profile");
                destinationProfile = _activeProfileInfo.Profile;
            }

            // Both profiles are cast with as, so an argument that is not a VisualizationProfile
            // reaches the tasks as null. The tasks are created with the visualization flag set to
            // true, because this call always concerns a visualization.
            VisualizationProfile oldProfile = currentObjectProfile as VisualizationProfile;
            VisualizationProfile newProfile = destinationProfile as VisualizationProfile;

            ProfileChangingTasks profileChanging = new ProfileChangingTasks(oldProfile, newProfile, true);
            profileChanging.ExecuteForVisualization(visu);
        }

        /// <summary>
        /// Returns the oldest profile with support of the specified feature.
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        /// <remarks>
        /// Is needed to manipulate some functionality where we can't survive data loss. The only usecase is to update 3.3.1 to 3.3.2,
        /// where alignment funtionality (hugo action objects) were introduced.
        /// </remarks>

        public IVisualizationProfile2 FindOldestProfileWithFeature(VisualizationProfileFeatures feature)
        {
            // Scanned in the order of GetSortedProfilesList, and the first profile that meets the
            // feature rule is returned. The profile is loaded before it is returned, and an
            // unknown feature yields null.
            List<VisualizationProfile> lstSortedOldestFirst = GetSortedProfilesList();
            if (feature == VisualizationProfileFeatures.AlignmentBaseObjects) //AlignmentFeature
            {
                foreach (VisualizationProfile profile in lstSortedOldestFirst)
                {
                    foreach (SingleLibraryInformation libInfo in profile.ProfileInfo.Libraries._Libraries)
                    {
                        if (libInfo.UsageType == VisuLibraryUsage.MainElementLibrary
                            && libInfo.Version >= new Version(3, 3, 2, 0))
                        {
                            profile.AssureProfileLoaded(false);
                            return profile; // first one with the highest version
                        }
                    }
                }
            }
            // A profile qualifies when its main element library is at least 3.4, and when a
            // library titled VisuElemsWinControls, if present, is also at least 3.4. A profile
            // without that library qualifies on its main library alone.
            if (feature == VisualizationProfileFeatures.DynamicPropertyFunction)
            {
                foreach (VisualizationProfile profile in lstSortedOldestFirst)
                {
                    bool bHasMainElements = false;
                    bool bHasWinControlElements = false;
                    bool bHasWinControlElementsHighEnough = false;
                    foreach (SingleLibraryInformation libInfo in profile.ProfileInfo.Libraries._Libraries)
                    {
                        if (libInfo.UsageType == VisuLibraryUsage.MainElementLibrary)
                        {
                            bHasMainElements = libInfo.Version >= new Version(3, 4);
                            if (!bHasMainElements)
                                break;
                            continue;
                        }
                        if (libInfo.Title.Equals("VisuElemsWinControls", StringComparison.OrdinalIgnoreCase))
                        {
                            bHasWinControlElements = true;
                            bHasWinControlElementsHighEnough = libInfo.Version >= new Version(3, 4);
                        }
                    }
                    if (bHasMainElements && ( !bHasWinControlElements || bHasWinControlElementsHighEnough))
                    {
                        profile.AssureProfileLoaded(false);
                        return profile;
                    }
                       
                }
            }

            return null;
        }
        #endregion

        #region IVisualizationProfileManager3 Members

        /// <summary>
        /// Gets a list of all available extensions to profiles
        /// </summary>
        public IVisualizationProfile[] AvailableExtensions
        {
            // Returns a new array on each call, as AvailableProfiles does.
            get
            {
                return _availableExtensions.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the currently active extensions to profiles. Set is only possible when project is active!
        /// </summary>
        public IVisualizationProfile[] ActiveExtensions
        {
            get
            {
                // During conversion the extensions are derived from the profile that the
                // ActiveProfile getter returns in that phase, and the cache is not used.
                if (_bDuringImporting) // while project converting use newest profiles because they were imported lastly
                {
                    IVisualizationProfile activeProfile = this.ActiveProfile; // calls findnewestprofile
                    return this.FindNewestMatchingExtensions(activeProfile);
                }
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("Access to the ActiveProfile is only allowed when there is an open project");
                // The same loading as the ActiveProfile getter. The extension half of the cache
                // may have been dropped on its own, for example by OnDeviceUpdated, and is then
                // rebuilt here.
                this.AssureLoaded(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                return _activeExtensionsInfo.Extensions;
            }
            set
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null || _activeExtensionsInfo == null)
                    throw new InvalidOperationException("Set-Access to the ActiveExtensions is only allowed when there is an open project and after the primaryprojectswitched event");
                if (value == null)
                    throw new ArgumentNullException("ActiveExtensions");
                if (value == null)
                    throw new ArgumentException("Wrong type passed to ActiveExtensions. The internal type must be used!");
                Debug.Assert(_activeExtensionsInfo != null);
                // Only reference equality is checked here. A new array with the same content still
                // counts as a change.
                if (_activeExtensionsInfo.Extensions == value)
                    return;

                // Returns silently while OptionsHelper is fetching the options object for
                // modification, so that fetch cannot change the extensions in turn.
                if (OptionsHelper.IsGetOptionsObjectToModify()) // don't change (!) while executing GetOptionsObjectToModify()
                    return;

                bool bContainsVisualizations = ContainsVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                // Kept so that the catch block can restore it and both events can report it.
                IVisualizationProfile[] oldExtensions = _activeExtensionsInfo.Extensions;
                RaiseBeforeActiveExtensionsChanging(oldExtensions, value);

                bool bResult = false;

                IMetaObject objectToModify = null;
                try
                {
                    // As in the ActiveProfile setter, the cache is updated first, and
                    // _duringProfileModification keeps OnOptionChanged from reloading because of
                    // this write.
                    _activeExtensionsInfo.Extensions = value;                 // remember change in cache, in case options-must also be changed
                    _duringProfileModification = true;
                    objectToModify = OptionsHelper.GetOptionsObjectToModify();
                    OptionsHelper.SetActiveExtensions(value, objectToModify);
                    // The extension tasks only run when a profile is active. The options are
                    // written in either case.
                    if (this.ActiveProfile != null)
                        ExtensionChangingDoWork(this.ActiveProfile as VisualizationProfile, oldExtensions, _activeExtensionsInfo.Extensions, bContainsVisualizations);
                    bResult = true;
                }
                catch
                {
                    _activeExtensionsInfo.Extensions = oldExtensions;       // restore old extensions 
                    throw;
                }
                finally
                {
                    // The options object is always handed back, and the change is committed only
                    // when everything succeeded.
                    if (objectToModify != null)
                        APEnvironment.ObjectMgr.SetObject(objectToModify, bResult, null);
                    _duringProfileModification = false;
                }
                RaiseAfterActiveExtensionsChanged(oldExtensions, _activeExtensionsInfo.Extensions, bContainsVisualizations);
            }
        }

        #endregion

        #region public for ProfileDialog

        /// <summary>
        /// Dont load the profile when handle for obtaining active profile on object is not available.
        /// Happens on loadproject-available (post build), because synchronously called.
        /// </summary>
        internal bool AccessingGetActiveProfileAllowed
        {
            get
            {
                // Mirrors the preconditions of the ActiveProfile getter, which throws when neither
                // conversion is running nor a primary project is open.
                return _bDuringImporting || APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        /// <summary>
        /// Read by OnPrimaryProjectSwitched. Setting it to true keeps automatically chosen profiles
        /// out of the options.
        /// </summary>
        internal bool PreventAutomaticProfileAssignment
        {
            get
            {
                return _bPreventAutomaticalProfileAssignment;
            }
            set
            {
                _bPreventAutomaticalProfileAssignment = value;
            }
        }
        /// <summary>
        /// Get Active profile; but without automatic assignment as in primary project
        /// </summary>
        internal VisualizationProfile ActiveProfileNoAutomaticAssign
        {
            get
            {
                // Never triggers loading or prompting. It returns null when no cache exists or
                // when the cached profile is not a VisualizationProfile.
                if (_activeProfileInfo == null)
                    return null;
                return _activeProfileInfo.Profile as VisualizationProfile;
            }
        }

        /// <summary>
        /// Goes through the ActiveProfile getter, so it can load the cache and throws without an
        /// open project.
        /// </summary>
        internal VisualizationProfile _ActiveProfile
        {
            get
            {
                return this.ActiveProfile as VisualizationProfile;
            }
        }

        internal VisualizationProfile[] _AvailableProfiles
        {
            get
            {
                // Entries that are not VisualizationProfile become null in the returned array.
                List<VisualizationProfile> lst = new List<VisualizationProfile>();
                foreach (IVisualizationProfile profile in _availableProfiles)
                    lst.Add(profile as VisualizationProfile);
                return lst.ToArray();
            }
        }

        internal VisualizationProfile[] _AvailableExtensions
        {
            get
            {
                List<VisualizationProfile> lst = new List<VisualizationProfile>();
                foreach (IVisualizationProfile ext in _availableExtensions)
                    lst.Add(ext as VisualizationProfile);
                return lst.ToArray();
            }
        }

        #endregion

        #region Profile Instance Mapping

         /// <summary>
         /// Returns one duplicate for compatibility per installed profile instance. The duplicate
         /// is created on first request and cached in _dictCompatibilityProfiles, so later calls
         /// return the same object. It yields null when no installed instance matches. The lookup
         /// passes false, because passing true for a compatibility profile would come straight back
         /// here.
         /// </summary>
         private VisualizationProfile GetCompatibilityProfile(VisualizationProfile visProfile)
        {
            VisualizationProfile profile = null;
            VisualizationProfile profileProject = FindProfileInstance(visProfile, false);
            if (profileProject != null)
            {
                if( this._dictCompatibilityProfiles.TryGetValue(profileProject, out profile) )
                    return profile;
                profile = profileProject.DuplicateForCompatibility();
                this._dictCompatibilityProfiles.Add(profileProject, profile);
            }
            return profile;
        }

        /// <summary>
        /// Finds the profile instance whose name matches that of the specified IVisualizationProfile instance.
        /// If the specified profile is a VisualizationProfile, also the version must match.
        /// </summary>
        /// <param name="profileToCompareWith"></param>
        /// <param name="bCreateCompatibilityProfile"></param>
        /// <returns></returns>
        internal VisualizationProfile FindProfileInstance(IVisualizationProfile profileToCompareWith, bool bCreateCompatibilityProfile)
        {
            if (profileToCompareWith == null)
                throw new ArgumentNullException("profileToCompareWith");
            // When asked for it, a compatibility profile is mapped to the cached compatibility
            // duplicate instead of the plain installed instance.
            if (bCreateCompatibilityProfile && profileToCompareWith is VisualizationProfile && (profileToCompareWith as VisualizationProfile).CompatibilityProfile)
                return GetCompatibilityProfile(profileToCompareWith as VisualizationProfile);
            // Two passes: first the stricter comparison with the extra argument true, then the
            // one-argument comparison. An exact match is therefore preferred over a looser one. An
            // argument that is not a VisualizationProfile never matches, and the result is null.
            foreach (VisualizationProfile profile in _AvailableProfiles)
            {
                if (profileToCompareWith is VisualizationProfile && profile.IsEqual(profileToCompareWith, true))
                    return profile;
            }
            foreach (VisualizationProfile profile in _AvailableProfiles)
            {
                if (profileToCompareWith is VisualizationProfile && profile.IsEqual(profileToCompareWith))
                    return profile;
            }

            return null;
        }

        /// <summary>
        /// Collects the stubs of every object in the project whose type implements IDeviceObject.
        /// An empty project gives an empty array.
        /// </summary>
        private static IMetaObjectStub[] FindAllDeviceObjects(int iProjectHandle)
        {
            List<IMetaObjectStub> lst = new List<IMetaObjectStub>();
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    lst.Add(metaObjectStub);
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// For each device, only the first IDeviceProperty is looked at. If that property has no
        /// device identification, the device contributes nothing.
        /// </summary>
        internal static string[] GetAllPredefinedDeviceExtensions(int iProjectHandle)
        {
            List<string> lst = new List<string>();
            foreach (IMetaObjectStub stub in FindAllDeviceObjects(iProjectHandle))
            {
                ITargetSettings settings = null;
                foreach (IObjectProperty prop in stub.Properties)
                {
                    if (prop is IDeviceProperty)
                    {
                        if ((prop as IDeviceProperty).DeviceIdentification == null)
                            break;
                        settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((prop as IDeviceProperty).DeviceIdentification);
                        break;
                    }
                }
                if (settings != null)
                {
                    string strExt = LocalTargetSettings.ActivatedVisualizationExtensions.GetStringValue(settings);
                    if (!String.IsNullOrEmpty(strExt))
                    {
                        // The setting holds entries separated by '|'. Example: "A, * (x)|B, 1.0
                        // (y)" gives the two entries "A, * (x)" and "B, 1.0 (y)"; empty setting
                        // values add nothing.
                        foreach (string str in strExt.Split('|'))
                            lst.Add(str);
                    }
                }
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Finds the specific extension instances to <param name="extensionsToCompareWith"/> belonging to a given device
        /// </summary>
        /// <param name="extensionsToCompareWith"></param>
        /// <param name="profile"></param>
        /// <param name="nProjectHandle"></param>
        /// <returns></returns>
        internal IVisualizationProfile[] FindExtensionInstances(IVisualizationProfile[] extensionsToCompareWith, IVisualizationProfile profile, int nProjectHandle)
        {
            List<IVisualizationProfile> lstToReturn = new List<IVisualizationProfile>();
            List<IVisualizationProfile> lstKnownExtensionsToExclude = new List<IVisualizationProfile>();

            try
            {
                foreach (string strExt in GetAllPredefinedDeviceExtensions(nProjectHandle))
                {
                    bool bFound = false;
                    foreach (VisualizationProfile extLoc in this._AvailableExtensions)
                    {
                        // An exact, case-insensitive match of the whole string on the installed
                        // extension's ToString value is tried first. Every installed extension
                        // with that text is added.
                        if (extLoc.ToString().Equals(strExt, StringComparison.OrdinalIgnoreCase))
                        {
                            lstToReturn.Add(extLoc);
                            bFound = true;
                        }
                    }
                    if (!bFound)
                    {
                        List<VisualizationProfile> candidates = new List<VisualizationProfile>();
                        List<Version> candidateVersions = new List<Version>();
                        foreach (VisualizationProfile extLoc in this._AvailableExtensions)
                        {
                            // The entry is parsed as name, version and bracket part. Example: for
                            // "Ext, * (X)", idx1 points at the comma and idx2 at '('. This gives
                            // strVer "*", strNameLoc "Ext" and strBrackets "(X)". Only a "*"
                            // version lets this loop collect candidates.
                            int idx1 = strExt.ToString().IndexOf(',');
                            int idx2 = strExt.ToString().IndexOf('(', idx1);
                            string strVer = strExt.ToString().Substring(idx1 + 1, idx2 - idx1 - 1).Trim().Trim();
                            string strNameLoc = strExt.Substring(0, idx1);
                            string strBrackets = strExt.Substring(idx2);
                            if (extLoc.ToString().StartsWith(strNameLoc, StringComparison.OrdinalIgnoreCase)
                                && extLoc.ToString().EndsWith(strBrackets, StringComparison.OrdinalIgnoreCase)
                                && strVer.Equals("*"))
                            {
                                idx1 = extLoc.ToString().IndexOf(',');
                                idx2 = extLoc.ToString().IndexOf('(', idx1);
                                strVer = extLoc.ToString().Substring(idx1 + 1, idx2 - idx1 - 1).Trim();
                                try
                                {
                                    // A candidate whose version text cannot be parsed is skipped
                                    // by the empty catch, and the loop goes on with the next
                                    // extension.
                                    Version version = new Version(strVer);
                                    // extLoc is found
                                    candidates.Add(extLoc);
                                    candidateVersions.Add(version);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // With a single candidate it is taken. With several, the one with the
                        // largest version wins; for versions 1.0, 1.2 and 1.1 the candidate at
                        // index 1 is added. The first of equal largest versions is kept, because
                        // only a strictly greater version replaces it.
                        if (candidates.Count == 1)
                        {
                            lstToReturn.Add(candidates[0]);
                        }
                        else if (candidateVersions.Count > 0)
                        {
                            int iMaxIdx = 0;
                            Version verLargest = candidateVersions[0];
                            for (int i = 1; i < candidateVersions.Count; i++)
                            {
                                if (candidateVersions[i] > verLargest)
                                {
                                    iMaxIdx = i;
                                    verLargest = candidateVersions[i];
                                }
                            }
                            lstToReturn.Add(candidates[iMaxIdx]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Only the extensions collected from device settings so far are flagged. Extensions
            // added from the stored list below are not.
            foreach (IVisualizationProfile extActivatedByDevice in lstToReturn)
                (extActivatedByDevice as IVisualizationExtension2).ActivatedByDevice = true;

            if (extensionsToCompareWith != null)
            {
                foreach (IVisualizationProfile extStored in extensionsToCompareWith)
                {
                    bool bFound = false;
                    foreach (VisualizationProfile extLoc in this._AvailableExtensions)
                    {
                        // The bFound guard adds at most one installed extension per stored one.
                        // The strict comparison is tried first and the one-argument comparison
                        // only if that failed.
                        if (extStored is VisualizationProfile && extLoc.IsEqual(extStored, true) && !bFound)
                        {
                            lstToReturn.Add(extLoc);
                            bFound = true;
                        }
                    }
                    //// second rating, compare ignoring version / trailing:
                    foreach (VisualizationProfile extLoc in this._AvailableExtensions)
                    {
                        if (extStored is VisualizationProfile && extLoc.IsEqual(extStored) && !bFound)
                        {
                            lstToReturn.Add(extLoc);
                            bFound = true;
                        }
                    }
                    if (!bFound)
                    {
                        lstKnownExtensionsToExclude.Add(extStored);
                    }
                }
            }
            // Each stored extension that has no installed match produces a warning in the message
            // storage and is left out of the result.
            foreach (IVisualizationExtension extMustRemoveCauseOfExcludedProfileVersion in lstKnownExtensionsToExclude)
            {
                IMessage msg = new VisualElementRepositoryMessage
                    (string.Format(Strings.UsedExtensionNotFound, extMustRemoveCauseOfExcludedProfileVersion.DisplayName), Severity.Warning);
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }

            if (profile is IVisualizationProfile3)
            {
                IVisualizationProfile3 prof3 = (IVisualizationProfile3)profile;
                // The loop runs over a copy, because removing entries from lstToReturn while
                // iterating that same list would throw.
                List<IVisualizationProfile> lstToReturnNew = new List<IVisualizationProfile>();
                lstToReturnNew.AddRange(lstToReturn);
                foreach (IVisualizationExtension extLoc in lstToReturnNew)
                {
                    if (!prof3.IsInterfaceVersionCompatible(extLoc))
                        lstToReturn.Remove(extLoc);
                }
            }

            return lstToReturn.ToArray();
        }

        /// <summary>
        /// Default lookup; compatibility profiles are mapped to their cached duplicate.
        /// </summary>
        internal VisualizationProfile FindProfileInstance(IVisualizationProfile profileToCompareWith)
        {
            return FindProfileInstance(profileToCompareWith, true);
        }

        /// <summary>
        /// Gets the singleton instance of the visualization profiles manager.
        /// </summary>
        internal static VisualProfileManager Singleton
        {
            get { return s_Singleton; }
        }

      
        /// <summary>
        /// Returns the profile from the options with the correct case etc.
        /// </summary>
        internal IVisualizationProfile ProfileFromOptions
        {
            // Returns what the options named when the cache was built, even if no installed
            // instance was found for it. This property does not load the cache.
            get
            {
                Debug.Assert(_activeProfileInfo != null);
                return _activeProfileInfo.LoadedProfile;
            }
        }

        /// <summary>
        /// The profile is appended without a duplicate check, and ProfileAdded is raised for it.
        /// </summary>
        internal void AddProfile(IVisualizationProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            _availableProfiles.Add(profile);
            RaiseProfileAdded(profile);
        }

        internal void RemoveProfile(IVisualizationProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            _availableProfiles.Remove(profile);
            RaiseProfileRemoved(profile);
        }

        /// <summary>
        /// Extensions raise the same ProfileAdded and ProfileRemoved events as profiles.
        /// </summary>
        internal void AddExtension(IVisualizationProfile extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");
            _availableExtensions.Add(extension);
            RaiseProfileAdded(extension);
        }

        internal void RemoveExtension(IVisualizationProfile extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");
            _availableExtensions.Remove(extension);
            RaiseProfileRemoved(extension);
        }

        internal void Clear()
        {
            // Iterates over a copy, because RemoveProfile changes _availableProfiles. Only
            // profiles are removed; the extension list stays as it is, and ProfileRemoved is
            // raised for each removed profile.
            List<IVisualizationProfile> lst = new List<IVisualizationProfile>();
            lst.AddRange(_availableProfiles);
            foreach (VisualizationProfile profile in lst)
                this.RemoveProfile(profile);
        }

        /// <summary>
        /// Checks whether the specified profile is valid with regard to its version constraints.
        /// </summary>
        internal bool IsProfileValidForCurrentInstallation(VisualizationProfile profile)
        {
            foreach (PluginVersionConstraint constraint in profile.ProfileInfo.Constraints)
            {
                VersionConstraint fromRep = APEnvironment.Profile.GetVersionConstraint(constraint.PluginGuid);
                if (fromRep == null)
                    return false;
                IEnumerable<Version> versions
                  = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(constraint.PluginGuid);
                Version versionInstalled = fromRep.FindVersionFast(versions);                
                if (versionInstalled == null)
                    return false; // plugin not installed
                if (versionInstalled < constraint.MinimumVersion)
                    return false; // but installed version too old
            }
            return true;
        }

        /// <summary>
        /// Checks wheter a visualization is part of the current project
        /// </summary>
        private bool ContainsVisualizations(int nProjectHandle)
        {
            // Stops at the first object whose type implements IVisualObject. A project without
            // such objects, or without any objects, gives false.
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Does everything that has to be done aster automatical changing of the profile in the project.
        /// </summary>
        private void ProfileChangingDoWork(VisualizationProfile oldProfile, VisualizationProfile newProfile, bool bContainsVisualizations)
        {
            // The tasks receive the old and new profile plus the visualization flag computed
            // before the change. The flag decides what the tasks have to touch.
            ProfileChangingTasks profileChanging = new ProfileChangingTasks(oldProfile, newProfile, bContainsVisualizations);
            profileChanging.Execute();
        }

        /// <summary>
        /// Does everything that has to be done aster automatical changing of the profile in the project.
        /// </summary>
        private void ExtensionChangingDoWork(VisualizationProfile activeProfile, IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions, bool bContainsVisualizations)
        {
            // Uses the task constructor for extensions, with the active profile and the old and
            // new extension arrays.
            ProfileChangingTasks profileChanging = new ProfileChangingTasks(activeProfile, oldExtensions, newExtensions, bContainsVisualizations);
            profileChanging.Execute();
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            // Only updates of device objects matter, since their target settings feed
            // GetAllPredefinedDeviceExtensions. Dropping the extension cache makes the next
            // ActiveExtensions read rebuild it through AssureLoaded.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (stub == null || !typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return;
            _activeExtensionsInfo = null; // must requery activeextensions while deviceObject see target settings are changed!
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Reacts only to this option under the current project key, and not while a setter of
            // this class is writing it.
            if (e.OptionKey.Name == "{40450F57-0AA3-4216-96F3-5444ECB29763}" &&
                    e.OptionKey == OptionsHelper.GetProjectOptionKey() && !_duringProfileModification)
            {
                if (_activeProfileInfo != null)
                {
                    // A raw value that differs from the one cached at load time means the option
                    // was changed outside this class. The cache is dropped and rebuilt for the
                    // same project handle.
                    if (OptionsHelper.ActiveProfileRawValue != _activeProfileInfo.LoadedProfileRawValue)
                    {
                        int iProjectHandle = _activeProfileInfo.ProjectHandle;
                        _activeProfileInfo = null; // change from outside! happens on undo, delete  visualization node, see PTRN-60CWTC
                        AssureLoaded(iProjectHandle); // reloads content, perhaps not right, but honestly the best we can do
                    }
                }
                if (_activeExtensionsInfo != null)
                {
                    // The extension check is separate, because the AssureLoaded call above reloads
                    // extensions only when their cache is missing or belongs to another project.
                    if (OptionsHelper.ActiveExtensionsRawValue != _activeExtensionsInfo.LoadedExtensionsRawValue)
                    {
                        int iProjectHandle = _activeExtensionsInfo.ProjectHandle;
                        _activeExtensionsInfo = null; // change from outside! happens on undo, delete  visualization node, see PTRN-60CWTC
                        AssureLoaded(iProjectHandle); // reloads content, perhaps not right, but honestly the best we can do
                    }
                }
            }
        }

        private void OnEffectiveCultureChanged(object sender, EventArgs e)
        {
            InvalidateLoadedLocalizations();
        }

        /// <summary>
        /// Only profiles and extensions whose repository data is already loaded have localized
        /// content to invalidate. The others load fresh content later anyway.
        /// </summary>
        private void InvalidateLoadedLocalizations()
        {
            foreach(VisualizationProfile profile in this._AvailableProfiles)
            {
                if( profile.IsProfileLoaded )
                    profile.RepositoryProfileInternal._Content.InvalidateLocalization();
            }
            foreach (VisualizationExtension profile in this._AvailableExtensions)
            {
                if (profile.IsProfileLoaded)
                    profile.RepositoryProfileInternal._Content.InvalidateLocalization();
            }
        }

        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            // The new-project flag is set and cleared around the file-new command. AssureLoaded
            // uses it to skip the prompt while a project is being created.
            if (e.CommandGuid == Guids.FileNewCommand)
                _bDuringCreatingProject = false;
        }

        private void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            if (e.CommandGuid == Guids.FileNewCommand)
                _bDuringCreatingProject = true;
        }

        /// <summary>
        /// Ends the conversion phase and starts the import window that ImportingProject checks.
        /// </summary>
        private void OnAfterProjectConversion(object sender, ProjectAfterImportEventArgs e)
        {
            _bDuringImporting = false;
            _bProjectImported = true;
            _dtObjectManagerImportFinished = DateTime.Now;
        }

        private void OnBeforeProjectConversion(object sender, ProjectBeforeImportEventArgs e)
        {
            _bDuringImporting = true;
        }

        /// <summary>
        /// Ends the import window early once the engine reports the import as done.
        /// </summary>
        private void OnEngineProjectImported(IProject project)
        {
            _bProjectImported = false;
        }

        /// <summary>
        /// True only after a conversion finished, until the engine reports the import, and for at
        /// most ten seconds after conversion. Example: 4 seconds after conversion without the
        /// import event it is true; at 12 seconds it is false.
        /// </summary>
        private bool ImportingProject
        {
            get
            {
                return _bProjectImported && DateTime.Now - _dtObjectManagerImportFinished < new TimeSpan(0, 0, 10);
            } // 10 sekunden genügen auf alle fälle für das event
        }

        /// <summary>
        /// Implementation of IVisualizationProfileManager4.VisualizationProfileVersionGreaterEq
        /// </summary>
        public bool VisualizationProfileVersionGreaterEq(UInt16 Generation, UInt16 Version, UInt16 ServicePack, UInt16 Patch)
        {
            // Getestet wird immer gegen das aktive Profil. Liefert ActiveProfile kein Ergebnis, kann daher trotzdem ein LoadedProfile vorliegen
            // Beispiel: Im Falle der Umwandlung 2.5 -> 3.x wird die VisualElemRep auch aufgerufen, wann _ActiveProfile == null.
            //           Das Visu-Profil wird offenbar erst im OnPrimaryProjectSwitched gesetzt. VisualElemRepLayout 
            //           erbt jedoch von VisualElemRep und tut was sie will. Somit kann evtl. auf unterschiedliche
            //           Profile zugegriffen werden.

            if (_activeProfileInfo != null && _activeProfileInfo.Profile != null)
                return (_activeProfileInfo.Profile as VisualizationProfile).ProfileVersion >= new Version(Generation, Version, ServicePack, Patch);

            return false;
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Problem here: IECCEOLD instances projects don't really became primary project until the profile manager
            // needs access to the profiles. It's the first attemp to set the primaryproject = new project
            // (by implementing IPrimaryProject). To fix that, the procedure of assigning the active profile has been moved to the PhantomProject.
            // The result of testing in commit hook is then true.
            // But we still have a problem: projects become primary project not until one asks for its profile IVisualizationProfile.ProfileID
            // Proposed solution (but not implemented yet): Integrate implementation of primary project to the VisualizationProfilesManager.
            // Test reuslt in commit hook nontheless true for inactive projects.
            try
            {
                // Builds the cache for the new project. When AssureLoaded had to pick a profile
                // itself, the choice is written through the ActiveProfile setter unless that is
                // prevented.
                if (newProject != null)
                {
                    AssureLoaded(newProject.Handle);
                    if (_bHaveToDoProfileAssignment && !_bPreventAutomaticalProfileAssignment)
                    {
                        _bAutomaticallyAssigningActiveProfile = true;
                        IVisualizationProfile profile = _activeProfileInfo.Profile; // trick to get ActiveProfile to solve HUGO-80FSZW
                        // The cached profile is set to null first, because otherwise the setter
                        // would see the same instance and return without writing the options. With
                        // null, the setter compares against LoadedProfile, runs the tasks and
                        // raises the events. If the chosen profile is itself null, the setter
                        // throws and the error is reported below.
                        _activeProfileInfo.Profile = null;
                        this.ActiveProfile = profile;
                    }
                }
            }
            catch (Exception e1)
            {
                // Errors are shown to the user through the message service and not passed on to
                // the engine's event dispatch.
                APEnvironment.MessageService.Error(e1.Message, "VisualElemRepository_ProfilesPrimaryProjectSwitched_Error");
            }
            finally
            {
                // Both flags are cleared in every case, so an assignment request from this switch
                // never carries over to a later one.
                _bAutomaticallyAssigningActiveProfile = false;
                _bHaveToDoProfileAssignment = false;
            }
        }

        private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // The cache is kept when the same project becomes primary again. It is dropped when no
            // project follows or when the cache belongs to a different handle.
            if (newProject == null || (_activeProfileInfo != null && newProject.Handle != _activeProfileInfo.ProjectHandle))
                _activeProfileInfo = null;
            if (newProject == null || (_activeExtensionsInfo != null && newProject.Handle != _activeExtensionsInfo.ProjectHandle))
                _activeExtensionsInfo = null;
        }

        /// <summary>
        /// Builds missing parts of the cache for the given project. The profile part is loaded from
        /// the options; if neither an installed instance nor an options profile exists, a profile
        /// is chosen automatically and flagged for assignment. The extension part is then loaded
        /// for the profile in use. ActiveProfileInformationLoaded is raised from the finally block
        /// whenever a part was loaded, even on the early return or when an exception occurs.
        /// </summary>
        private void AssureLoaded(int nProjectHandle)
        {
            IVisualizationProfile profileToUse = null;
            bool bRaiseActiveProfileLoaded = false;
            try
            {
                if (_activeProfileInfo == null || _activeProfileInfo.ProjectHandle != nProjectHandle)
                {
                    LoadFromOptions(nProjectHandle);
                    bRaiseActiveProfileLoaded = true;
                    // True when the options named no profile at all. In that case both values are
                    // null, because the constructor keeps the options profile in LoadedProfile
                    // whenever no installed instance was found.
                    bool bHasProfileActive = _activeProfileInfo.Profile == null && _activeProfileInfo.LoadedProfile == null;
                    // The prompt is only considered for existing projects with visualizations that
                    // are not being created or freshly converted. ContainsVisualizations is
                    // evaluated last, so the project scan is skipped in the other cases.
                    bool bContainsVisualizations = bHasProfileActive && _activeProfileInfo.Profile == null && _activeProfileInfo.LoadedProfile == null && !_bDuringCreatingProject && !ImportingProject
                        && ContainsVisualizations(nProjectHandle);

                    if (bHasProfileActive)
                    {
                        // With no profiles installed, the method returns before loading
                        // extensions. The finally block still raises the loaded event, and the
                        // extension cache stays empty until a later call.
                        if (_availableProfiles.Count == 0)
                            return; // no profiles set? none to use! // but raise active profile loaded
                        if (bContainsVisualizations)
                        {
                            // When the user has chosen not to be asked, or answers No, the
                            // FindOldestProfile result is used in its compatibility form, and the
                            // choice is remembered so later projects are not prompted again.
                            // Answering Yes takes the FindNewestProfile result.
                            if (OptionsHelper.DontAskForProfileAssignInExistingProject || this.PromptAssignProfileForExistingProject() == PromptResult.No) // assign oldest
                            {
                                OptionsHelper.DontAskForProfileAssignInExistingProject = true;
                                VisualizationProfile profFound = this.FindOldestProfile() as VisualizationProfile;
                                if (profFound != null)
                                    profileToUse = this.GetCompatibilityProfile(profFound);
                            }
                            else
                                profileToUse = this.FindNewestProfile();
                        }
                        else
                            profileToUse = FindNewestProfile();
                        _activeProfileInfo.Profile = profileToUse;
                        // Consumed by OnPrimaryProjectSwitched, which writes the chosen profile
                        // into the options through the ActiveProfile setter.
                        _bHaveToDoProfileAssignment = true;
                    }
                }
                else
                {
                    // The profile part is already cached for this project, so only the extension
                    // part may need loading.
                    profileToUse = _activeProfileInfo.Profile;
                }

                if (_activeExtensionsInfo == null || _activeExtensionsInfo.ProjectHandle != nProjectHandle)
                {
                    // Extensions are matched against profileToUse. That is null when the profile
                    // part was loaded from the options, so the interface-version filter in
                    // FindExtensionInstances is skipped in that case.
                    LoadExtensionsFromOptions(nProjectHandle, profileToUse);
                    bRaiseActiveProfileLoaded = true;
                }
            }
            finally
            {
                if (bRaiseActiveProfileLoaded)
                    RaiseActiveProfileInformationLoaded();
            }
        }

        private PromptResult PromptAssignProfileForExistingProject()
        {
            // Asks a yes/no question identified by its key. PromptResult.Yes is passed as the last
            // argument.
            return Utilities.Prompt("AssignProfileForExistingProject", "core.VisualEditor.Visualization.chm::/visualization_profiles.htm", PromptChoice.YesNo, PromptResult.Yes);
        }

        private void LoadFromOptions(int nProjectHandle)
        {
            VisualizationProfile profile = null;
            // The options profile is mapped to the installed instance, which may be a
            // compatibility duplicate. The raw option text is stored alongside for later
            // comparison in OnOptionChanged.
            VisualizationProfile profileForOptions = OptionsHelper.ActiveProfile as VisualizationProfile;
            if (profileForOptions != null)
                profile = FindProfileInstance(profileForOptions);
            _activeProfileInfo = new ActiveProfileInfo(nProjectHandle, profile, profileForOptions, OptionsHelper.ActiveProfileRawValue); 
        }

        private void LoadExtensionsFromOptions(int nProjectHandle, IVisualizationProfile activeProfile)
        {
            IVisualizationProfile[] extensions = null;
            IVisualizationProfile[] extensionsForOptions = OptionsHelper.ActiveExtensions;
            // new version 3.5.9.20: Load activated extensions by attached devices with higher priority than from the profile:
            extensions = this.FindExtensionInstances(extensionsForOptions, activeProfile, nProjectHandle);
            _activeExtensionsInfo = new ActiveExtensionsInfo(nProjectHandle, extensions, extensionsForOptions, OptionsHelper.ActiveExtensionsRawValue);
        }

        private void RaiseActiveProfileInformationLoaded()
        {
            // Event args carry the cached profile, which may be null when no profile could be
            // chosen.
            VisualizationProfileEventArgs ev = new VisualizationProfileEventArgs(_activeProfileInfo.Profile);
            if (_ehActiveProfileInformationLoaded != null)
                _ehActiveProfileInformationLoaded.Invoke(new object[] { this, ev });
        }

        private void RaiseBeforeActiveProfileChanging(IVisualizationProfile newProfile)
        {
            // The current profile comes from the ActiveProfile getter. Handlers report
            // cancellation through CancelException, which is rethrown here so the setter stops
            // before changing anything.
            VisualizationProfileChangingEventArgs ev = new VisualizationProfileChangingEventArgs(this.ActiveProfile, newProfile);
            if (_ehProfileChanging != null)
                _ehProfileChanging.Invoke(new object[] { this, ev });
            if (ev.CancelException != null)
                throw ev.CancelException;
        }

        private void RaiseBeforeActiveExtensionsChanging(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions)
        {
            VisualizationExtensionsChangingEventArgs ev = new VisualizationExtensionsChangingEventArgs(oldExtensions, newExtensions);
            if (_ehExtensionsChanging != null)
                _ehExtensionsChanging.Invoke(new object[] { this, ev });
            if (ev.CancelException != null)
                throw ev.CancelException;
        }

        private void RaiseAfterActiveProfileChanged(IVisualizationProfile oldProfile, bool bContainsVisualizations)
        {
            // A message is logged only when a profile is set and the project contains
            // visualizations. The text depends on whether the new profile is a compatibility
            // profile, was assigned automatically, or was chosen by the user, checked in that
            // order. The event itself is raised in every case.
            if (this.ActiveProfile != null && bContainsVisualizations)
            {
                string strMessage;
                if (_ActiveProfile.CompatibilityProfile)
                    strMessage = string.Format(Strings.ActiveProfileChangedAutomaticallyCompatibility_Pattern, this.ActiveProfile.Name);
                else if (_bAutomaticallyAssigningActiveProfile)
                    strMessage = string.Format(Strings.ActiveProfileChangedAutomatically_Pattern, this.ActiveProfile.Name);
                else
                    strMessage = string.Format(Strings.ActiveProfileChanged_Pattern, this.ActiveProfile.Name);
                IMessage apnSavedChangedToAlarmsMsg = new VisualElementRepositoryMessage(strMessage);
                IMessageCategory category = VisualElementRepositoryMessageCategory.Singleton;
                APEnvironment.MessageStorage.AddMessage(category, apnSavedChangedToAlarmsMsg);
            }
 
            // The new profile is read again through the getter, so handlers receive the value
            // actually in the cache after the change.
            VisualizationProfileChangedEventArgs ev = new VisualizationProfileChangedEventArgs(oldProfile, this.ActiveProfile);
            if (_ehProfileChanged != null)
                _ehProfileChanged.Invoke(new object[] { this, ev });
        }

        private void RaiseAfterActiveExtensionsChanged(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions, bool bContainsVisualizations)
        {
            // Raised after every committed extension change. The visualization flag does not
            // affect it.
            VisualizationExtensionsChangedEventArgs ev = new VisualizationExtensionsChangedEventArgs(oldExtensions, newExtensions);
            if (_ehExtensionsChanged != null)
                _ehExtensionsChanged.Invoke(new object[] { this, ev });
        }

        private void RaiseProfileAdded(IVisualizationProfile profile)
        {
            // Used for both profiles and extensions; handlers receive the affected object in the
            // event args.
            if (_ehProfileAdded != null)
                _ehProfileAdded.Invoke(new object[] { this, new VisualizationProfileEventArgs(profile) });
        }

        private void RaiseProfileRemoved(IVisualizationProfile profile)
        {
            if (_ehProfileRemoved != null)
                _ehProfileRemoved.Invoke(new object[] { this, new VisualizationProfileEventArgs(profile) });
        }

        /// <summary>
        /// Gets the oldest profile registered with this profile manager or null if no profiles have been registered.
        /// </summary>
        private IVisualizationProfile FindOldestProfile()
        {
            // Reverses the order of GetSortedProfilesList. FindFirstMatchingProfile, which walks
            // from the end, therefore returns the first valid profile of the sorted order.
            List<VisualizationProfile> lstSorted = GetSortedProfilesList();
            lstSorted.Reverse();
            return FindFirstMatchingProfile(lstSorted);
        }
        
        /// <summary>
        /// Gets the newest profile registered with this profile manager or null if no profiles have been registered.
        /// </summary>
        public IVisualizationProfile FindNewestProfile()
        {
            // Keeps the sorted order, so FindFirstMatchingProfile returns the last profile in that
            // order that the installation can run, or null if none qualifies.
            List<VisualizationProfile> lstSorted = GetSortedProfilesList();
            return FindFirstMatchingProfile(lstSorted);
        }

        public IVisualizationProfile[] FindNewestMatchingExtensions(IVisualizationProfile profile)
        {
            List<VisualizationProfile> lstSorted = GetSortedExtensionsList();
            return FindNewestMatchingExtensions(lstSorted, profile);
        }

        /// <summary>
        /// Returns all availabled profiles, sorted from newest to oldest.
        /// </summary>
        private List<VisualizationProfile> GetSortedProfilesList()
        {
            // Each entry is cast to VisualizationProfile and sorted by that type's own comparison,
            // on a fresh list so _availableProfiles keeps its order.
            List<VisualizationProfile> lst = new List<VisualizationProfile>(_availableProfiles.Count);
            foreach (IVisualizationProfile profile in _availableProfiles)
                lst.Add(profile as VisualizationProfile);
            lst.Sort();
            return lst;
        }

        /// <summary>
        /// Returns all availabled profiles, sorted from newest to oldest.
        /// </summary>
        private List<VisualizationProfile> GetSortedExtensionsList()
        {
            // Only entries that implement IVisualizationExtension are taken into the sorted list.
            List<VisualizationProfile> lst = new List<VisualizationProfile>(_availableExtensions.Count);
            foreach (IVisualizationProfile ext in _availableExtensions)
            {
                if (ext is IVisualizationExtension)
                    lst.Add(ext as VisualizationProfile);
            }
            lst.Sort();
            return lst;
        }

        private IVisualizationProfile FindFirstMatchingProfile(List<VisualizationProfile> lstSorted)
        {
            // Walks from the last element to the first and returns the first profile whose version
            // constraints the installation meets. An empty list or a list without a valid profile
            // gives null.
            for (int i = lstSorted.Count - 1; i >= 0; --i)
            {
                VisualizationProfile prof = lstSorted[i];
                if (IsProfileValidForCurrentInstallation(prof))
                    return prof;
            }
            return null;
        }

        private IVisualizationProfile[] FindNewestMatchingExtensions(List<VisualizationProfile> lstSorted, IVisualizationProfile profile)
        {
            return null;
        }

        #endregion
    }
}
