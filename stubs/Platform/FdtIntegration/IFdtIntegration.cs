// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IFdtIntegration
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] SelectAndInstallDtms(System.Windows.Forms.Form arg0);
    }
}
