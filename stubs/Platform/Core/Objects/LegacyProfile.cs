// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class LegacyProfile : PELTELOR.ElreVia.Core.VisualizationProfile
    {
        public LegacyProfile(PELTELOR.ElreVia.Core.Objects.GenericObject2 mySrc)
        {
        }
    }
}
