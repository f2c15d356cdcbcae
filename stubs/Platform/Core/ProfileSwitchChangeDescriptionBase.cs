// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProfileSwitchChangeDescriptionBase
    {
        public bool AffectsLibraries { get; set; }

        public System.Version ChangeVersion { get; set; }

        public string LibraryCompany { get; set; }

        public string LibraryTitle { get; set; }

        public void Execute(PELTELOR.ElreVia.Core.Objects.ProfileSwitchUpdateInformation updateInfo, PELTELOR.ElreVia.Core.Objects.IObject obj, bool bToNewer)
        {
            throw new System.NotImplementedException();
        }
    }
}
