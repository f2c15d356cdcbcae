// An update that a library announces for a
// switch to a profile holding it in a version at least ChangeVersion (stored with the profile's
// update information). Executing it is the work of the library's update provider, the plug-in
// that the update information names for the library (none is in this repository; see README).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class ProfileSwitchChangeDescriptionBase : GenericObject2
    {
        [DefaultSerialization("UpdateName")]
        private string _stUpdateName;

        [DefaultSerialization("LibraryTitle")]
        private string _stLibraryTitle;

        [DefaultSerialization("LibraryCompany")]
        private string _stLibraryCompany;

        [DefaultSerialization("ChangeVersion")]
        private Version _changeVersion;

        [DefaultSerialization("AffectsLibraries")]
        private bool _bAffectsLibraries;

        // Do not remove! (necessary for serialization)
        public ProfileSwitchChangeDescriptionBase()
        {
        }

        public ProfileSwitchChangeDescriptionBase(string stUpdateName, string stLibraryTitle, string stLibraryCompany, Version changeVersion, bool bAffectsLibraries)
        {
            _stUpdateName = stUpdateName;
            _stLibraryTitle = stLibraryTitle;
            _stLibraryCompany = stLibraryCompany;
            _changeVersion = changeVersion;
            _bAffectsLibraries = bAffectsLibraries;
        }

        public string UpdateName { get { return _stUpdateName; } }

        public bool AffectsLibraries { get { return _bAffectsLibraries; } }

        public Version ChangeVersion { get { return _changeVersion; } }

        public string LibraryCompany { get { return _stLibraryCompany; } }

        public string LibraryTitle { get { return _stLibraryTitle; } }

        /// <summary>Runs the update on the object through the library's update provider.</summary>
        public virtual void Execute(ProfileSwitchUpdateInformation updateInfo, IObject obj, bool bToNewer)
        {
            var provider = (IProfileSwitchUpdateProvider)ComponentManager.Singleton.CreateInstance(updateInfo.FindProvider(_stLibraryTitle, _stLibraryCompany));
            provider.Execute(_bAffectsLibraries ? ProfileSwitchUpdaterType.UpdateLibraries : ProfileSwitchUpdaterType.UpdateVisualization, _stUpdateName, obj, bToNewer);
        }
    }
}
