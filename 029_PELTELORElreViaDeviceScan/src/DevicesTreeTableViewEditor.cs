namespace PELTELOR.ElreVia.DeviceScan
{
	#region Usings

	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;

	#endregion


    /// <summary>
    /// An editor that displays the appropriate editor of the clicked node in scanning list
    /// </summary>
	internal class DevicesTreeTableViewEditor : PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor
	{

	   
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the DevicesTreeTableViewEditor class.
		/// </summary>
		/// <param name="model">The model that contains the properties to edit.</param>
        /// <exception cref="ArgumentNullException"><paramref name="model"/> is null.</exception>
		public DevicesTreeTableViewEditor(DeviceScanModel model)
		{
            if (model == null)
			{
				throw new ArgumentNullException("model");
			}
            _model = model;

		}

		#endregion

		#region ITreeTableViewEditor Members

		/// <summary>
		/// Begins an edit operation for a specified cell.
		/// </summary>
		/// <param name="node">The node whose cell to edit.</param>
		/// <param name="nColumnIndex">The column whose cell to edit.</param>
		/// <param name="cImmediate">The character that the user typed to start the edit operation or zero, if the user didn't type anything to start the edit operation.</param>
		/// <param name="bEditComplete">Receives true if the edit view has completed the edit, false otherwise (which occurs when the view shows some kind of dialog box).</param>
		/// <returns>The control that is used to edit the node's cell value.</returns>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// The editor is worked out again from the node on every call. No per-node state is
			// kept here, so BeginEdit and AcceptEdit reach the same editor for the same node.
			ITreeTableViewEditor editor = GetEditor(node);
			if (editor == null)
			{
				// A null control means the cell is not edited.
				return null;
			}
			return editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		/// <summary>
		/// Terminates an edit operation after receiving the edited value from a specified control.
		/// </summary>
		/// <param name="node">The node whose cell's editing has been completed.</param>
		/// <param name="control">The control that returns the value to which the user has edited the node.</param>
		/// <returns>The value to which the user has edited the node.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
            ITreeTableViewEditor editor = GetEditor(node);
			if (editor == null)
			{
				// With no editor, null is passed back as the edited value.
				return null;
			}
			return editor.AcceptEdit(node, control);
		}

		/// <summary>
		/// Gets a value indicating whether a specified cell is edited in a one-click operation.
		/// </summary>
		/// <param name="node">The node whose cell might be edited in a one-click operation.</param>
		/// <param name="nColumnIndex">The column whose cell might be edited in a one-click operation.</param>
		/// <returns>true is the node's cell is edited in a one-click operation, false otherwise.</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			ITreeTableViewEditor editor = GetEditor(node);
			if (editor == null)
				return false;
			return editor.OneClickEdit(node, nColumnIndex);
		}

		#endregion

		#region Fields

		private DeviceScanModel _model;

		#endregion

        #region Methods
        /// <summary>
        /// Nodes that are not DeviceScanNode get no editor. A node with a nonzero device type and
        /// at least one description gets that node's cached description selector. Every other node
        /// gets the shared text box.
        /// </summary>
        private ITreeTableViewEditor GetEditor(TreeTableViewNode viewNode)
        {
            if (viewNode == null)
            {
                throw new ArgumentNullException("viewNode");
            }
            TreeTableView view = viewNode.View;
            if (view == null)
            {
                throw new ArgumentException("This node is not associated with a view.");
            }
            DeviceScanNode node = view.GetModelNode(viewNode) as DeviceScanNode;
            if (node == null)
                return null;

            // GetDevicesEditor returns non-null whenever DevDescCount > 0, so this branch never
            // yields null.
            if (node.ItemData.DevDescCount > 0 && node.ItemData.iDeviceType != 0)
                return node.GetDevicesEditor();

            return TextBoxTreeTableViewEditor.TextBox;
        }
        #endregion
	}
}
