// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ActionObject
{
    public class SetExecutionOrderAction
    {
        public SetExecutionOrderAction(object host, long itemId, int data, long selectedPageId)
        {
        }
    }
}
