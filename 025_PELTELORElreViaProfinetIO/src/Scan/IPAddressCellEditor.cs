/*
 * Provides inline editing of IP address cells in a tree table view. The editor reads the cell's
 * current text, places an IpTextBox over the cell and hands the text back when the edit is
 * accepted. IpTextBox makes the native IP address control instead of a plain edit box. It keeps
 * the left and right arrow keys for moving inside the control and turns Enter into a KeyDown
 * event.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    /// <summary>
    /// Handles inline editing of IP address cell.
    /// </summary>
    class IPAddressCellEditor : ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Members

        /// <summary>
        /// Called when the user is done editing.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Any control that is not a TextBox gives back an empty string instead of null.
            TextBox cb = control as TextBox;
            if (cb != null)
            {
                return cb.Text;
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Called when user wants to edit a cell.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="cImmediate"></param>
        /// <param name="bEditComplete"></param>
        /// <returns></returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // The current value comes from the model node behind the view row. A value that is not
            // a string becomes null through the as cast.
            TreeTableView view = node.View;
            ITreeTableNode modelNode = view.GetModelNode(node);
            object val = modelNode.GetValue(nColumnIndex);

            IpTextBox ipTextBox = new IpTextBox();
            ipTextBox.BackColor = view.BackColor;
            ipTextBox.Font = view.Font;
            ipTextBox.ForeColor = view.ForeColor;
            ipTextBox.Text = "255.255.255.255";

            // set to preffered width
            // column's width should be greater than Editor's width
            ColumnHeader column = node.View.Columns[nColumnIndex];
            // Widens the column when it is narrower than the editor, so the editor is not clipped.
            // The column is never narrowed.
            if (column.Width < ipTextBox.Width)
                column.Width = ipTextBox.Width;

            ipTextBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            ipTextBox.Text = val as string;
            return ipTextBox;
        }

        /// <summary>
        /// Called to check if we should see 'editor' when the mouse hovers on a cell.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Returning false means the editor opens only on an explicit edit, not on hover or a
            // single click.
            return false;
        }

        #endregion
    }

    // Enter catching found here: http://bytes.com/groups/net-c/170754-c-# comboboxes
    public class IpTextBox : TextBox
    {
        private const int WM_NOTIFY = 0x4E;
        private const int WM_KEYDOWN = 0x100;
        private const int KF_EXTENDED = 0x01000000;

        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_TABSTOP = 0x00010000;
        private const int ES_AUTOHSCROLL = 0x80;
        private const int WS_EX_CLIENTEDGE = 0x200;
        private const int WS_EX_NOPARENTNOTIFY = 0x4;

        /// <summary>
        /// Replaces the window class with the common-controls IP address control, using child,
        /// visible and tab-stop styles and a sunken client edge.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassName = "SysIPAddress32";
                cp.Style = WS_CHILD | WS_VISIBLE | WS_TABSTOP | ES_AUTOHSCROLL;
                cp.ExStyle = WS_EX_CLIENTEDGE | WS_EX_NOPARENTNOTIFY;
                return cp;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Left and right are treated as input keys, so they move the caret between octets
            // instead of moving focus.
            if (keyData == Keys.Left || keyData == Keys.Right)
            {              
                return true;
            }
            bool isInputKey = base.IsInputKey(keyData);
            return isInputKey;
        }

        public IpTextBox() : base()
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool processDialogKey = base.ProcessDialogKey(keyData);
            return processDialogKey;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter is raised as a KeyDown event for listeners. Returning true marks it handled,
            // so normal command and dialog key processing does not consume it.
            if (msg.Msg == WM_KEYDOWN && Keys.Return == keyData)
            {
                OnKeyDown(new KeyEventArgs(Keys.Return));
                return true;
            }
            bool processCmdKey = base.ProcessCmdKey(ref msg, keyData);
            return processCmdKey;
        }
    }
}
