// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public interface ITraceConfigEditor2 : PELTELOR.ElreVia.VisualElem.ITraceConfigEditor
    {
        PELTELOR.ElreVia.VisualElem.ITraceMgrPacket ModifiedPacket { get; }

        void BeforeClose();
    }
}
