/*
 * Cell editor shared by all columns of the SRDO mapping view. Instead of an inline control,
 * BeginEdit opens the entry node's selection dialog. Only when a new object was chosen does it
 * return an invisible text box holding the old cell value, and in every case it reports the edit
 * as complete.
 */
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    class SRDOTreeTableViewMappingEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Single shared instance, so the _bInEdit flag guards across all columns and nodes.
        /// </summary>
        private static ITreeTableViewEditor s_SRDOMappingEditor = new SRDOTreeTableViewMappingEditor();
        private bool _bInEdit = false;

        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control editor = null;
            ITreeTableNode ttNode = node.View.GetModelNode(node);
            if (ttNode is SRDOMappingNode)
            {
                SRDOMappingNode mappingNode = ttNode as SRDOMappingNode;
                // Stops a second selection dialog from opening while one is still showing.
                if (_bInEdit == false)
                {
                    _bInEdit = true;
                    if (mappingNode.SelectNewMappingObject())
                        editor = new TextBox() { Bounds = Rectangle.Empty, Tag = node.CellValues[nColumnIndex] };
                    _bInEdit = false;
                }
            }
            bEditComplete = true;
            return editor;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return true;
        }

        /// <summary>
        /// No single-click editing; the form's view opens edits on double-click.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion

        public static ITreeTableViewEditor SRDOMappingEditor
        {
            get { return s_SRDOMappingEditor; }
        }
    }

}
