// Stand-in for the drive maker's Evsatro.Forms library: the CPU's synchronism page control. It holds
// no settings of its own here, so there is nothing to load, save or select in it.
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace Evsatro.Forms.ModulePages.CPU
{
    public class CpuSynchronismControl : Control
    {
        public CpuSynchronismControl(IDeviceEditorFrame deviceEditorFrame)
        {
        }

        public void SelectPosition(long nPosition, int nLength)
        {
        }

        public bool CanSelectPosition(long position, int length)
        {
            return false;
        }

        public void Save()
        {
        }

        public void Reload()
        {
        }
    }
}
