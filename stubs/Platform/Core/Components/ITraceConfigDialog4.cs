// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITraceConfigDialog4 : ITraceConfigDialog3, IConfigurationDialog
    {
        DialogResult ShowDialogAndStorePosition(IWin32Window owner);

        void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, IVisualElem element);
    }
}
