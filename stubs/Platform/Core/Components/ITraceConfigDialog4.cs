// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITraceConfigDialog4 : PELTELOR.ElreVia.VisualEditor.Wizards.Trace.ITraceConfigDialog3, PELTELOR.ElreVia.Core.IConfigurationDialog
    {
        System.Windows.Forms.DialogResult ShowDialogAndStorePosition(System.Windows.Forms.IWin32Window owner);

        void Initialize(int iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization, PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket, PELTELOR.ElreVia.VisualElem.IVisualElem element);
    }
}
