// Stand-in for the platform (declared from what its callers and its implementers use): a page that
// shows a position (the pages of 010's and 021's bases).

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IEditorPage3 : IEditorPage2
    {
        void Select(long nPosition, int nLength);
    }
}
