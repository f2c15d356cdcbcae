// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVisualElementIECGenericAccess
    {
        void SetErrorState(long errCode);

        void CreateAnimationInstances(Hashtable htAnimationInstancesParams, IVisuGlobalContextAccess visuGlobalContext);
    }
}
