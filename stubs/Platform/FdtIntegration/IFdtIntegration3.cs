// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IFdtIntegration3 : IFdtIntegration2
    {
        string CheckFdtFeatureSupport(object exportCommand, object objectGuid, bool arg2, object arg3);
    }
}
