// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class DeviceCancelEventArgs : System.EventArgs
    {
        public System.Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo DeviceIdentification { get; set; }

        public void Cancel(System.Exception arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
