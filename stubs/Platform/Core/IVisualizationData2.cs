// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationData2 : IVisualizationData
    {
        void AddMapping(IVisualElementIEC elemIEC, IVisualElem elem);
    }
}
