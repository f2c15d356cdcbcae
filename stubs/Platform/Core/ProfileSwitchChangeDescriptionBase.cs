// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class ProfileSwitchChangeDescriptionBase
    {
        public bool AffectsLibraries { get; set; }

        public Version ChangeVersion { get; set; }

        public string LibraryCompany { get; set; }

        public string LibraryTitle { get; set; }

        public void Execute(ProfileSwitchUpdateInformation updateInfo, IObject obj, bool bToNewer)
        {
            throw new NotImplementedException();
        }
    }
}
