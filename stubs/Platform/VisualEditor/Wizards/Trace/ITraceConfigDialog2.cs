// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
    public interface ITraceConfigDialog2 : PELTELOR.ElreVia.VisualEditor.Wizards.Trace.ITraceConfigDialog
    {
        void Initialize(int iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization, PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket);
    }
}
