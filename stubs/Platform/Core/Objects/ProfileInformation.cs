// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProfileInformation
    {
        public static ProfileInformation CreateEmpty()
        {
            throw new NotImplementedException();
        }

        public ProfileInformation(LibrariesInformation retvalLibs, ProfileSwitchUpdateInformation updates, object resultingConstraints)
        {
        }

        public ProfileInformation(string profileName, Profile profile)
        {
        }
        public IVersionInfo InterfaceVersionInfo { get; set; }

        public bool DevicePlaceholdersUsed { get; set; }

        public LibrariesInformation Libraries { get; set; }

        public string Name { get; set; }

        public Profile Profile { get; set; }

        public bool LoadLibrariesIntoProject { get; set; }

        public IVersionInfo LanguageModelVersionInfo { get; set; }
    }
}
