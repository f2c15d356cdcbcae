// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class VisualizationProfileEventArgs : EventArgs
    {
        public VisualizationProfileEventArgs(object profile)
        {
        }
        public IProfile Profile { get; set; }
    }
}
