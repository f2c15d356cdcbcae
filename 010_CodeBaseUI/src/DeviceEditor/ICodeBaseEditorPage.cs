using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBaseUI.DeviceEditor
{
    /// <summary>
    /// Interface to be used by CodeBase.Editor to a contract of what must be expected for the editing page.
    /// </summary>
    public interface ICodeBaseEditorPage : IEditorPage3
    {
        /// <summary>
        /// This method should refresh the data in the current editor page.
        /// </summary>
        void Reload();
        /// <summary>
        /// This method should save the data for the current editor page.
        /// </summary>
        void Save();

        /// <summary>
        /// Tells whether the combined position lies on this page; the editor selects the first page
        /// that returns true.
        /// </summary>
        bool CanSelect( long position, int length );
    }
}
