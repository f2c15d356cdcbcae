// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class ApplicationDetailsDialog
    {
        public ApplicationDetailsDialog()
        {
        }
        public void ShowDialog(IEditorPage arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(object projectName, object arg1, object profile, object author, object version, string stCompilerVersion, object description)
        {
            throw new NotImplementedException();
        }
    }
}
