// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectSearchAlgorithms2 : IVisualObjectSearchAlgorithms
    {
        bool FindVisualization(string stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication, ref int iProjHandle, ref Guid gdObj);

        string GetVisualizationPathWithContext(object projectHandle, object objectGuid, int nProjectHandleApp, Guid gdApp);

        bool FindVisualization(string stStartVisu, int nProjectHandleVisuMan, out int nStartProjectHandle, out Guid startVisuGuid);

        string GetLibraryDisplayName(int nLibraryHandle);
    }
}
