// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class SetKindOfCallAction
    {
        public SetKindOfCallAction(object host, long boxId, PELTELOR.ElreVia.CFCObject.KindOfCall kindOfCall)
        {
        }
    }
}
