// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class CpuParametersMemoryCardForm
    {
        public static void ShowDialog(Form parentForm, IDeviceEditorFrame deviceEditorFrame)
        {
            throw new NotImplementedException();
        }
    }
}
