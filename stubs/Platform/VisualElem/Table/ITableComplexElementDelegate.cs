// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem.Table
{
    public interface ITableComplexElementDelegate
    {
        IStructuredTypeNode GetTemplateNode(ITypeNode columnNode);
    }
}
