// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class VisualizationProfileChangingEventArgs : EventArgs
    {
        public VisualizationProfileChangingEventArgs(IVisualizationProfile activeProfile, IVisualizationProfile newProfile)
        {
        }
        public Exception CancelException { get; set; }
    }
}
