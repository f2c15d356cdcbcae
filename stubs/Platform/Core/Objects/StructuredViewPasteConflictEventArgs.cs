// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class StructuredViewPasteConflictEventArgs : EventArgs
    {
        public StructuredViewPasteConflictEventArgs(PasteConflict[] conflicts)
        {
        }
        public object[] Conflicts { get; set; }

        public bool Cancel { get; set; }

        public bool GetOverwriteFlag(int i)
        {
            throw new NotImplementedException();
        }

        public void SetOverwriteFlag(int i, bool arg1)
        {
            throw new NotImplementedException();
        }
    }
}
