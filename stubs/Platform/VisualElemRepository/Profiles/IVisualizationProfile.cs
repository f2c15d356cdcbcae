// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfile
    {
        string Name { get; }

        IEnumerable<IVisualizationLibrary> Libraries { get; }
    }
}
