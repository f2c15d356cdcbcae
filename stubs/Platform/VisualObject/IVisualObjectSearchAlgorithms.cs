// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms
    {
        string GetVisualizationPath(object projectHandle, object objectGuid);

        bool FindVisualization(string stPath, out int nProjectHandle, out System.Guid gdObject);
    }
}
