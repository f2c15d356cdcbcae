using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Security.Permissions;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Editor class for the library names UI.
    /// </summary>
    class LibraryNameTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Private constructor for singleton.
        /// </summary>
        private LibraryNameTreeTableViewEditor()
        {
        }

        /// <summary>
        /// Globally available one and only instance of this editor (singleton).
        /// </summary>
        public static readonly LibraryNameTreeTableViewEditor Singleton = new LibraryNameTreeTableViewEditor();

        #region ITreeTableViewEditor Members

        /// <summary>
        /// Accepts an editing result. The library name is not editable, so nothing is accepted.
        /// </summary>
        /// <param name="control">The control in which the editing takes place.</param>
        /// <returns><see langword="null"/> because the name of the library is not editable.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The editor is never started, because BeginEdit returns no control and OneClickEdit
            // returns false. So this is not expected to receive a real edit.
            return null;
        }

        /// <summary>
        /// Begin editing in place of the library name.
        /// </summary>
        /// <param name="node">The node that holds the attribute value to edit.</param>
        /// <param name="nColumnIndex">The index of the attribute value in the node.</param>
        /// <param name="cImmediate">If not 0 the function assumes that editing was activated by an input of the user,
        /// which means that the first key stroke should be directly relayed to the control. Furthermore, <paramref name="cImmediate"/>
        /// holds the key pressed, which needs to be put into the now displayed box.</param>
        /// <param name="bEditComplete">
        /// Signals whether the edit finishes immediately after start to edit.
        /// If this variable is set to <see langword="true"/> the editing control created by BeginEdit() is not filled with a text.
        /// </param>
        /// <returns><see langword="null"/> because the name of object is not editable.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Returning null means the view opens no edit control, which makes library names
            // read-only. bEditComplete is left unchanged.
            return null;
        }

        /// <summary>
        /// The name of the library is not editable.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns><see langword="false"/> because the name of object is not editable.</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Clicking on a library name never starts editing.
            return false;
        }

        #endregion
    }

}
