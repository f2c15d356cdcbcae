// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class ApplicationPageHelper
    {
        public static IEditorPage GetAppPage()
        {
            throw new NotImplementedException();
        }
    }
}
