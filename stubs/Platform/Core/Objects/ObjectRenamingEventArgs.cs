// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectRenamingEventArgs : EventArgs
    {
        public int ProjectHandle { get; set; }

        public Guid ObjectGuid { get; set; }

        public string NewName { get; set; }

        public void Cancel(Exception ex)
        {
            throw new NotImplementedException();
        }
    }
}
