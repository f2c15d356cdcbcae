// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class RemoveAction
    {
        public RemoveAction(object host, long[] pageIds, bool autoRemoveConnectedItems, bool arg3)
        {
        }
    }
}
