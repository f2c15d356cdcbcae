// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISFCAttributeDescription2 : PELTELOR.ElreVia.Utilities.ISFCAttributeDescription
    {
        bool EditorVisibilityHint { get; }
    }
}
