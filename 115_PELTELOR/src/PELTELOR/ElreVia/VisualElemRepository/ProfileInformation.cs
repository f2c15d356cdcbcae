// What a visualization profile holds beside
// its elements (its libraries, the updates a switch to it needs, the plug-in versions it needs),
// stored in the profile's "profileinfo" file.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Besides its own properties, it serves IProfileInfo, IProfileInfo2 and IProfileInformation2.
    /// IProfileInfo2 sees the language model version only as a read-only IVersionInfo.
    /// </summary>
    [TypeGuid("{db8129c2-e4ed-4cbe-b0f9-23e39c24390e}")]
    public class ProfileInformation : GenericObject2, IProfileInfo, IProfileInfo2, IProfileInformation2
    {
        /// <summary>
        /// Initialized here so that instances built by either constructor never expose a null
        /// Libraries or UpdateInformation.
        /// </summary>
        [DefaultSerialization("Libraries"), DefaultDuplication(DuplicationMethod.Deep)]
        private LibrariesInformation _libraries = new LibrariesInformation();

        [DefaultSerialization("UpdateInformation"), DefaultDuplication(DuplicationMethod.Deep)]
        private ProfileSwitchUpdateInformation _updates = new ProfileSwitchUpdateInformation();

        [DefaultSerialization("Constraints"), DefaultDuplication(DuplicationMethod.Deep)]
        private List<PluginVersionConstraint> _constraints = new List<PluginVersionConstraint>();

        [DefaultSerialization("DevicePlaceholdersUsed"), DefaultDuplication(DuplicationMethod.Value)]
        private bool _bDevicePlaceholdersUsed;

        [DefaultSerialization("LoadLibrariesIntoProject"), DefaultDuplication(DuplicationMethod.Value)]
        private bool _bLoadLibrariesIntoProject;

        /// <summary>
        /// There is no initializer, so this stays null until set or read back: a new profile has no
        /// language model version.
        /// </summary>
        [DefaultSerialization("LanguageModelVersionInfo"), DefaultDuplication(DuplicationMethod.Deep)]
        private VersionInfo _languageModelVersionInfo;

        public ProfileInformation()
        {
        }

        /// <summary>
        /// Null libraries or updates are replaced by empty objects. The constraints are added into
        /// this object's own list, so later changes to the passed enumerable do not reach it.
        /// </summary>
        public ProfileInformation(LibrariesInformation libraries, ProfileSwitchUpdateInformation updates, IEnumerable<PluginVersionConstraint> constraints)
        {
            _libraries = libraries ?? new LibrariesInformation();
            _updates = updates ?? new ProfileSwitchUpdateInformation();
            if (constraints != null)
                _constraints.AddRange(constraints);
        }

        /// <summary>
        /// Gives empty libraries and updates, no constraints, both flags false and no language
        /// model version.
        /// </summary>
        public static ProfileInformation CreateEmpty()
        {
            return new ProfileInformation();
        }

        public LibrariesInformation Libraries
        {
            get { return _libraries; }
        }

        public ProfileSwitchUpdateInformation UpdateInformation
        {
            get { return _updates; }
        }

        /// <summary>
        /// Exposed as an enumerable only. The constraints come solely from the constructor or from
        /// reading the stored file.
        /// </summary>
        public IEnumerable<PluginVersionConstraint> Constraints
        {
            get { return _constraints; }
        }

        /// <summary>
        /// Both constructors leave this false; only this setter or reading the stored file changes
        /// it.
        /// </summary>
        public bool DevicePlaceholdersUsed
        {
            get { return _bDevicePlaceholdersUsed; }
            set { _bDevicePlaceholdersUsed = value; }
        }

        public bool LoadLibrariesIntoProject
        {
            get { return _bLoadLibrariesIntoProject; }
            set { _bLoadLibrariesIntoProject = value; }
        }

        public VersionInfo LanguageModelVersionInfo
        {
            get { return _languageModelVersionInfo; }
            set { _languageModelVersionInfo = value; }
        }

        /// <summary>
        /// The explicit implementation returns the same object as LanguageModelVersionInfo, typed
        /// as IVersionInfo, and offers no setter.
        /// </summary>
        IVersionInfo IProfileInfo2.LanguageModelVersionInfo
        {
            get { return _languageModelVersionInfo; }
        }

        /// <summary>Read from the profile's interface version file when the profile is read; not stored here.</summary>
        public VersionInfo InterfaceVersionInfo { get; set; }
    }
}
