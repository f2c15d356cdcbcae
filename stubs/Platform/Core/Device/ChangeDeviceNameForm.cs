// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class ChangeDeviceNameForm
    {
        public ChangeDeviceNameForm()
        {
        }
        public PELTELOR.ElreVia.Core.NetworkNode NetworkNode { get; set; }

        public string NewName { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(object stOldDeviceName)
        {
            throw new System.NotImplementedException();
        }
    }
}
