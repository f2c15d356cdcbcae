// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ChildFirstUpdateSet
    {
        public void Add(object internalParent)
        {
            throw new System.NotImplementedException();
        }
    }
}
