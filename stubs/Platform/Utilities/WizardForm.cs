// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class WizardForm
    {
        public WizardForm(object arg0)
        {
        }
        public PELTELOR.ElreVia.Utilities.ILibSelector LibSelector { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IDeviceDescription DeviceDescription { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window frameForm)
        {
            throw new System.NotImplementedException();
        }
    }
}
