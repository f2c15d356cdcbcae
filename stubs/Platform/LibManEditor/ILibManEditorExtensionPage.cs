// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorExtensionPage
    {
        string Identifier { get; }

        object Control { get; }

        string Caption { get; }
    }
}
