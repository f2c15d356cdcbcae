// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class COBIDConflictsForm
    {
        public COBIDConflictsForm(PELTELOR.ElreVia.DeviceObject.IDeviceObject managerdevice)
        {
        }
        public void ShowDialog(object arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
