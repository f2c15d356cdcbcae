// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.Core
{
    public class VisualizationExtensionsChangingEventArgs : EventArgs
    {
        public VisualizationExtensionsChangingEventArgs(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions)
        {
        }
        public Exception CancelException { get; set; }
    }
}
