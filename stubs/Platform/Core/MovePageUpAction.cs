// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class MovePageUpAction
    {
        public MovePageUpAction(object host, long id)
        {
        }
    }
}
