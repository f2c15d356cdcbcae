// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class Profiler
    {
        public Guid CurrentTaskGuid { get; set; }

        public event EventHandler CalltreeChanged;

        public bool IsActive()
        {
            throw new NotImplementedException();
        }

        public IProfilingInfoNode GetCallTree(object name)
        {
            throw new NotImplementedException();
        }
    }
}
