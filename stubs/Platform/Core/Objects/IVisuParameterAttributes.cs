// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisuParameterAttributes
    {
        bool IsHidingAttribute(string attrib, string arg1);

        bool CopyAttributeToNode(string attrib, string value);
    }
}
