// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SetOwningPageAction
    {
        public SetOwningPageAction(object host, object id, object id2)
        {
        }
    }
}
