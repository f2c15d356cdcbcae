// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A page of the properties dialog; it edits the object through the dialog's editor.</summary>
    public interface IPropertiesEditorView : IEditor
    {
        Control Control { get; }

        void Initialize(IEditor editor);
    }
}
