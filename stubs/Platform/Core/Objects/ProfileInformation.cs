// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The storage profile a project was saved with: its name and the profile; stored with the project.</summary>
    [TypeGuid("{6F1D8E62-3B0A-4C55-8E9A-2E7C1D4B5A90}")]
    public class ProfileInformation : GenericObject
    {
        [DefaultSerialization("Name")]
        private string _stName;

        [DefaultSerialization("Profile")]
        [DefaultDuplication(DuplicationMethod.ByReference)]
        private Profile _profile;

        private ProfileInformation()
        {
        }

        public ProfileInformation(string profileName, Profile profile)
        {
            _stName = profileName;
            _profile = profile;
        }
        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public Profile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
    }
}
