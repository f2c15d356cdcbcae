// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyNode
    {
        object ParentNode { get; }

        PELTELOR.ElreVia.Controls.Controls.IPropertyItem PropertyItem { get; set; }

        int ChildCount { get; }

        void AppendChild(PELTELOR.ElreVia.Controls.Controls.IPropertyNode textNode);
    }
}
