// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CallTreeConstructionAgent
    {
        public CallTreeConstructionAgent()
        {
        }
        public PELTELOR.ElreVia.Core.IRootNodes RootNodes { get; set; }

        public PELTELOR.ElreVia.Core.ConstructionDone Done { get; set; }

        public PELTELOR.ElreVia.Core.Cancelled Cancelled { get; set; }

        public void EvaluateNextChildLevel(PELTELOR.ElreVia.Core.CallTreeNode arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetRootsForCallTree(object symbols)
        {
            throw new System.NotImplementedException();
        }
    }
}
