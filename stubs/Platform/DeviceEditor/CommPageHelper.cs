// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class CommPageHelper
    {
        public static IEditorPage GetSimpleComPage()
        {
            throw new NotImplementedException();
        }

        public static IEditorPage3 GetComPage()
        {
            throw new NotImplementedException();
        }
    }
}
