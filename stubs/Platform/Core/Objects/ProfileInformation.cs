// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProfileInformation
    {
        public static PELTELOR.ElreVia.Core.Objects.ProfileInformation CreateEmpty()
        {
            throw new System.NotImplementedException();
        }

        public ProfileInformation(PELTELOR.ElreVia.Core.Objects.LibrariesInformation retvalLibs, PELTELOR.ElreVia.Core.Objects.ProfileSwitchUpdateInformation updates, object resultingConstraints)
        {
        }

        public ProfileInformation(string profileName, PELTELOR.ElreVia.Core.Components.Profile profile)
        {
        }
        public PELTELOR.ElreVia.VisualElemRepository.Profiles.IVersionInfo InterfaceVersionInfo { get; set; }

        public bool DevicePlaceholdersUsed { get; set; }

        public PELTELOR.ElreVia.Core.Objects.LibrariesInformation Libraries { get; set; }

        public string Name { get; set; }

        public PELTELOR.ElreVia.Core.Components.Profile Profile { get; set; }

        public bool LoadLibrariesIntoProject { get; set; }

        public PELTELOR.ElreVia.VisualElemRepository.Profiles.IVersionInfo LanguageModelVersionInfo { get; set; }
    }
}
