// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVisualElementIECGenericAccess
    {
        void SetErrorState(long errCode);

        void CreateAnimationInstances(System.Collections.Hashtable htAnimationInstancesParams, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess visuGlobalContext);
    }
}
