// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectClosingEventArgs : EventArgs
    {
        public object Exception { get; set; }

        public int ProjectHandle { get; set; }

        public void Cancel(CancelledByUserException arg0)
        {
            throw new NotImplementedException();
        }
    }
}
