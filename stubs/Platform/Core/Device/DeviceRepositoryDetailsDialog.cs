// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceRepositoryDetailsDialog
    {
        public DeviceRepositoryDetailsDialog()
        {
        }
        public void ShowDialog(System.Windows.Forms.Form arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.DeviceObject.IDeviceDescription description, bool arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
