// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Profiler
    {
        public System.Guid CurrentTaskGuid { get; set; }

        public event System.EventHandler CalltreeChanged;

        public bool IsActive()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.IProfilingInfoNode GetCallTree(object name)
        {
            throw new System.NotImplementedException();
        }
    }
}
