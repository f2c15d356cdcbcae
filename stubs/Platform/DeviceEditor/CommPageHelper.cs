// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public class CommPageHelper
    {
        public static PELTELOR.ElreVia.DeviceEditor.IEditorPage GetSimpleComPage()
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.DeviceEditor.IEditorPage3 GetComPage()
        {
            throw new System.NotImplementedException();
        }
    }
}
