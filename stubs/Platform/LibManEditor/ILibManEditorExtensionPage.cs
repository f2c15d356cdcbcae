// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorExtensionPage
    {
        string Identifier { get; }

        System.Windows.Forms.Control Control { get; }

        string Caption { get; }
    }
}
