// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IFdtIntegration
    {
        IDeviceIdentification[] SelectAndInstallDtms(Form arg0);
    }
}
