// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class ApplicationContentDialog
    {
        public ApplicationContentDialog()
        {
        }
        public void ShowDialog(IEditorPage arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(string stApp, IApplicationContent appContentOnline, IApplicationContent appContentOffline, ICompileContext9 cc)
        {
            throw new NotImplementedException();
        }
    }
}
