// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IEditorPageAppearance : IEditorPage
    {
        string PageIdentifier { get; }
    }
}
