// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Common
{
    public class FileDialogHelper
    {
        public static void RestoreState(object dlg, Guid rEGISTRY_ID)
        {
            throw new NotImplementedException();
        }

        public static void StoreState(object dlg, Guid rEGISTRY_ID)
        {
            throw new NotImplementedException();
        }
    }
}
