// Part 115's own class, missing from the first commit (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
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
