// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager2 : IVisualizationProfileManager
    {
        IVisualizationProfile[] AvailableProfiles { get; }

        new IVisualizationProfile ActiveProfile { get; set; }
    }
}
