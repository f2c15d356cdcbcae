// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode2 : IPropertyViewNode
    {

        IPropertyViewNode GetChild(int x);
    }
}
