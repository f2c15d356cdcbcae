// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IFdtIntegration2 : PELTELOR.ElreVia.FdtIntegration.IFdtIntegration
    {
        void SetDtmOffline(object projectHandle, System.Guid guidTopLevelDeviceObject);
    }
}
