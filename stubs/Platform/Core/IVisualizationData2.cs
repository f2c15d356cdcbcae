// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationData2 : PELTELOR.ElreVia.Core.IVisualizationData
    {
        void AddMapping(PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC elemIEC, PELTELOR.ElreVia.VisualElem.IVisualElem elem);
    }
}
