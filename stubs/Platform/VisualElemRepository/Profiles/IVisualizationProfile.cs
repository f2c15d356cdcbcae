// Stand-in for the platform (declared from what its callers use): a visualization profile, stored
// in the options as an archive.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfile : IArchivable
    {
        string Name { get; }

        IEnumerable<IVisualizationLibrary> Libraries { get; }
    }
}
