// Stand-in for the platform (declared from what its callers use): a profile that a repository
// source gained or lost, or that the profile manager loaded.
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class VisualizationProfileEventArgs : EventArgs
    {
        public VisualizationProfileEventArgs(IVisualizationProfile profile)
        {
            Profile = profile;
        }

        public IVisualizationProfile Profile { get; private set; }
    }
}
