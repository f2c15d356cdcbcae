// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AlwaysPageTransition
    {
        public AlwaysPageTransition(int taskId, int sourceId, int targetId)
        {
        }
    }
}
