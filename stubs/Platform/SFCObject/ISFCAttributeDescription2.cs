// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCAttributeDescription2 : ISFCAttributeDescription
    {
        bool EditorVisibilityHint { get; }

        bool MultiLineEdit { get; }
    }
}
