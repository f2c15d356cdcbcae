/*
 * Tree-table editor that completes on one click and always accepts with true, whatever the node or
 * column.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
    class IOEditor
        : ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, 
                                    char cImmediate, ref bool bEditComplete)
        {
            TextBox tb = new TextBox();
            tb.Bounds = Rectangle.Empty;                        // rectangle is not used
            // Reports the edit as complete at once, so the empty text box never takes input.
            bEditComplete = true;
            return tb;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return true;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        #endregion
    }
}
