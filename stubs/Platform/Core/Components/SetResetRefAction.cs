// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class SetResetRefAction
    {
        public SetResetRefAction(object host, long itemId, PELTELOR.ElreVia.CFCObject.SetResetRef setResetRef)
        {
        }
    }
}
