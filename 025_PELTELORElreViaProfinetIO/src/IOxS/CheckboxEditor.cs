/*
 * Tree-table editor that flips an IOxSNode's Active flag on a single click, without showing any
 * input control.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Config;
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
    class CheckboxEditor
        : ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Members

    
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex,
            char cImmediate, ref bool bEditComplete)
        {
            // The zero-size text box is never visible. Setting bEditComplete reports the edit as
            // already finished, so no typing is needed.
            TextBox textBox = new TextBox();
            textBox.Bounds = Rectangle.Empty;
            bEditComplete = true;
            return textBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Returns the inverse of the node's current Active flag; a node whose model is not an
            // IOxSNode yields null.
            IOxSNode ioxsnode = node.View.GetModelNode(node) as IOxSNode;
            if (ioxsnode != null)
            {
                return !ioxsnode.Active;
            }
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        #endregion
    }
}
