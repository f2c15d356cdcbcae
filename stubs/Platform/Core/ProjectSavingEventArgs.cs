// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectSavingEventArgs : EventArgs
    {
        public int ProjectHandle { get; set; }

        public object Exception { get; set; }

        public void Cancel(SilentOperationCancelledException arg0)
        {
            throw new NotImplementedException();
        }
    }
}
