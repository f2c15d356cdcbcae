// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms2 : PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms
    {
        bool FindVisualization(string stObjectName, int nSearchingProjectHandle, System.Guid gdVisuSearchApplication, ref int iProjHandle, ref System.Guid gdObj);

        string GetVisualizationPathWithContext(object projectHandle, object objectGuid, int nProjectHandleApp, System.Guid gdApp);

        bool FindVisualization(string stStartVisu, int nProjectHandleVisuMan, out int nStartProjectHandle, out System.Guid startVisuGuid);

        string GetLibraryDisplayName(int nLibraryHandle);
    }
}
