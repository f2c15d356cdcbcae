// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class PSPasteConflictEventArgs : EventArgs
    {
        public object Cancel { get; set; }

        public object[] Conflicts { get; set; }

        public void SetOverwriteFlag(int i, object arg1)
        {
            throw new NotImplementedException();
        }
    }
}
