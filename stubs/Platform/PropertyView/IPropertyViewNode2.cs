// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode2 : IPropertyViewNode
    {
        int ChildCount { get; }

        IPropertyViewNode GetChild(int x);

        void AppendChild(IPropertyViewNode node);

        void RemoveAllChilds();
    }
}
