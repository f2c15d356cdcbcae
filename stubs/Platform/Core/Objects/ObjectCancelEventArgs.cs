// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectCancelEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public PELTELOR.ElreVia.Utilities.IException Exception { get; set; }

        public void Cancel(object ex)
        {
            throw new NotImplementedException();
        }
    }
}
