namespace PELTELOR.ElreVia.DeviceScan
{
	#region Usings

	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;

	#endregion

    /// <summary>
	/// A model of devices in scanning list
	/// </summary>
	internal class DeviceScanModel : AbstractTreeTableModel
	{

		#region Fields

		private TreeTableView _view;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceScanModel"/> class.
		/// </summary>
        /// <param name="view">view</param>
		public DeviceScanModel(TreeTableView view)
		{
            // The view must not be null, because AddRootNode and AddChild suspend and resume it.
            _view = view; // treetable view
			// This order fixes the column indexes 0 (name) and 1 (type) that DeviceScanNode, the
			// renderer and the editors assume. Columns added later through AddColumn take index 2
			// and up.
			UnderlyingModel.AddColumn(strings.ColumnDeviceName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(strings.ColumnDeviceType, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, new DevicesTreeTableViewEditor(this), true);
		}
        #endregion




        #region Methods


        /// <summary>
        /// Adds a column info with specified parameters.
        /// </summary>
        /// <param name="stName">The name of the column; must not be null, may be empty.</param>
        /// <param name="alignment">The alignment of the column header's title and the cell contents.</param>
        /// <param name="renderer">The renderer of the column's cells; must not be null.</param>
        /// <param name="editor">The editor of the editable cells of the column; must not be null.</param>
        /// <param name="bEditable">true if the column's cells are editable, false otherwise.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stName"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="renderer"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="editor"/> is null.</exception>
        /// <exception cref="ArgumentException">The specified alignment is not valid.</exception>
        public void AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
        {
            UnderlyingModel.AddColumn(stName, alignment, renderer, editor, bEditable);
        }

		/// <summary>
		/// Adds a root node to this model.
		/// </summary>
		/// <param name="item">The scanned device holding the node data.</param>
		/// <exception cref="InvalidOperationException">The model is associated with one or more views.</exception>
		public DeviceScanNode AddRootNode(ScannedDevice item)
		{

			DeviceScanNode node = null;
			// EndUpdate sits in finally so the view is not left suspended if creating or inserting
			// the node throws.
			try
			{
				_view.BeginUpdate();
				node = new DeviceScanNode(item,this,null);
				UnderlyingModel.AddRootNode(node);

			}
			finally
			{
				_view.EndUpdate();
			}

			return node;
		}

		/// <summary>
		/// Adds a child to a specified node.
		/// </summary>
		/// <param name="item">The scanned device holding the node data.</param>
		/// <param name="parent">The node to which to add the child.</param>
		/// <exception cref="InvalidOperationException">The model is associated with one or more views.</exception>
		public DeviceScanNode AddChild(ScannedDevice item, DeviceScanNode parent)
		{
			DeviceScanNode node = null;
			try
			{
				_view.BeginUpdate();
                // The DeviceScanNode constructor has already added the node to parent's children,
                // so GetIndex finds it. The event only informs the view. parent must not be null
                // here.
                node = new DeviceScanNode(item,this,parent);
				RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
			}
			finally
			{
				_view.EndUpdate();
			}

			return node;
		}


		/// <summary>
		/// Remove all root nodes.
		/// </summary>
		public void ClearRootNodes()
		{
			UnderlyingModel.ClearRootNodes();
		}

		#endregion


        public TreeTableView View
        {
            get { return _view; }
        }
	}
}
