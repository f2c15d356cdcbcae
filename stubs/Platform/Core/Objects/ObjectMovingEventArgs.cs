// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectMovingEventArgs : EventArgs
    {
        public int ProjectHandle { get; set; }

        public void Cancel(Exception ex)
        {
            throw new NotImplementedException();
        }
    }
}
