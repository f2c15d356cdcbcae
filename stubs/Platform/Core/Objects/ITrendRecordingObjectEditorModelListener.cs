// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITrendRecordingObjectEditorModelListener
    {
        void Initialize(int iProjectHandle, System.Guid gdApplication, PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket);
    }
}
