// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem2 : PELTELOR.ElreVia.VisualElem.IVisualElem
    {
        string InstanceName { get; set; }

        PELTELOR.ElreVia.VisualElem.ITypeNode GetTypeNodeByObject(object propertyNode);
    }
}
