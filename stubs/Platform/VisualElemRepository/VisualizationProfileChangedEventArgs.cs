// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class VisualizationProfileChangedEventArgs : EventArgs
    {
        public VisualizationProfileChangedEventArgs(IVisualizationProfile oldProfile, IVisualizationProfile activeProfile)
        {
        }
    }
}
