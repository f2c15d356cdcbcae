// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrameCreator
    {
        void SetVisualizationParameter(string stFullVisuNamePath, string stOrgParamName, object second);

        void SetContainedVisualizations(string[] arg0, int nProj, Guid gdApp);
    }
}
