// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Common
{
    public class AppearanceSettingsDialog
    {
        public AppearanceSettingsDialog(PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacketWorkingCopy, ulong? arg1, int iProjectHandle, System.Guid gdVisualization, PELTELOR.ElreVia.VisualElem.Trace.Common.ETraceMgrPacketConsumer eConsumer)
        {
        }
        public System.Windows.Forms.DialogResult ShowDialogAndStorePosition(System.Windows.Forms.IWin32Window owner)
        {
            throw new System.NotImplementedException();
        }
    }
}
