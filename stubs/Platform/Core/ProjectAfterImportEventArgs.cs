// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectAfterImportEventArgs : EventArgs
    {
        public ProjectAfterImportEventArgs(IProjectConverter converter, int nProjectHandle, Exception exProblem)
        {
        }
    }
}
