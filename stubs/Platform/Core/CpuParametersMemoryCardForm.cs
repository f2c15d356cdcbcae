// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CpuParametersMemoryCardForm
    {
        public static void ShowDialog(System.Windows.Forms.Form parentForm, PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame deviceEditorFrame)
        {
            throw new System.NotImplementedException();
        }
    }
}
