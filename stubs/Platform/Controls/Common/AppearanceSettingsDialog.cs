// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.Controls.Common
{
    public class AppearanceSettingsDialog
    {
        public AppearanceSettingsDialog(ITraceMgrPacket traceMgrPacketWorkingCopy, ulong? arg1, int iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer)
        {
        }
        public DialogResult ShowDialogAndStorePosition(IWin32Window owner)
        {
            throw new NotImplementedException();
        }
    }
}
