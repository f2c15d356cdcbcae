// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectRenamedEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public object[] NewName { get; set; }

        public string OldName { get; set; }
    }
}
