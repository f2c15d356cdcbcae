// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyNode
    {
        object ParentNode { get; }

        IPropertyItem PropertyItem { get; set; }

        int ChildCount { get; }

        void AppendChild(IPropertyNode textNode);
    }
}
