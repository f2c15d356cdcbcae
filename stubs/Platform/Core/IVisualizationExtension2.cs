// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationExtension2 : IVisualizationExtension
    {
        bool ActivatedByDevice { get; set; }
    }
}
