// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IEditorFrameBase
    {
        IEditorPage GetActiveEditorPage();
    }
}
