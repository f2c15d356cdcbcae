// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.Core
{
    public class VisualizationExtensionsChangedEventArgs : EventArgs
    {
        public VisualizationExtensionsChangedEventArgs(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions)
        {
        }
    }
}
