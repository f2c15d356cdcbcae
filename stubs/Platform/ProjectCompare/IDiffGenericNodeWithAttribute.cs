// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericNodeWithAttribute
    {
        bool HasAttribute(string attributeName);
    }
}
