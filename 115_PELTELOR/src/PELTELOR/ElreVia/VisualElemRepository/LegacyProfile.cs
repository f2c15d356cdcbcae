// The one read-only profile of a
// repository source in the old layout (elements straight under the root, no "profiles" folder).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{2f7311a9-3289-43c5-8a8c-9592d5ddd68a}")]
    public class LegacyProfile : VisualizationProfile
    {
        public const string LEGACY_PROFILE_NAME = "Legacy";

        public LegacyProfile(GenericObject2 mySrc)
            : base(LEGACY_PROFILE_NAME, mySrc, ProfileInformation.CreateEmpty())
        {
            NewlyCreated = false;
        }

        // Do not remove! (necessary for serialization)
        protected LegacyProfile()
        {
        }
    }
}
