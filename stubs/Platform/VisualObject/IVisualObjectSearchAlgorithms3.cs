// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms3 : PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2
    {
        bool FindVisualization(string referencedVisualization, int projectHandle, System.Guid objectGuid, out int iProject, out System.Guid gdObject);

        object GetVisualizationPathWithContext(object projectHandle, object objectGuid, int projectHandle2, System.Guid applicationGuid);

        string GetObjectPathWithContext(object projectHandle, object objectGuid, object handle, System.Guid appContext);
    }
}
