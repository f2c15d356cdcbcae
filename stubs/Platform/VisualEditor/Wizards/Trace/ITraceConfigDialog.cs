// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
    public interface ITraceConfigDialog
    {
        void Initialize(int iProjectHandle, System.Guid gdApplication, PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket);
    }
}
