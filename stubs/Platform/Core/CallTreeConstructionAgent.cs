// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class CallTreeConstructionAgent
    {
        public CallTreeConstructionAgent()
        {
        }
        public IRootNodes RootNodes { get; set; }

        public ConstructionDone Done { get; set; }

        public Cancelled Cancelled { get; set; }

        public void EvaluateNextChildLevel(CallTreeNode arg0)
        {
            throw new NotImplementedException();
        }

        public void SetRootsForCallTree(object symbols)
        {
            throw new NotImplementedException();
        }
    }
}
