using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// defines the model for the CIP device connection
    /// </summary>
    public class DeviceNetConnectionSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Holds the reference to the View
        /// </summary>
        private TreeTableView _view;

        /// <summary>
        /// defines if the elements are numbered
        /// </summary>
        private bool _bShowConnectionNumber;

        /// <summary>
        /// Decides, if the elements shall be numbered
        /// </summary>
        public bool ShowConnectionNumber
        {
            // GetValue reads this flag each time a connection header is drawn, so a change applies
            // on the next repaint.
            get { return _bShowConnectionNumber; }
            set { _bShowConnectionNumber = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceNetConnectionSelectModel"/> class. 
        /// </summary>
        public DeviceNetConnectionSelectModel(TreeTableView view)
        {
            _view = view;
            // Columns must be added in the order of the node's column indices: message type 0,
            // size 1, data 2.
            this.UnderlyingModel.AddColumn(Strings.TreeTableMessageTypeColumn,
                                            System.Windows.Forms.HorizontalAlignment.Left,
                                            DeviceNetConnectionRenderer.NormalString,
                                            TextBoxTreeTableViewEditor.TextBox,
                                            false);
            this.UnderlyingModel.AddColumn(Strings.TreeTableSizeColumn,
                                            System.Windows.Forms.HorizontalAlignment.Left,
                                            DeviceNetConnectionRenderer.NormalString,
                                            TextBoxTreeTableViewEditor.TextBox,
                                            true);
            this.UnderlyingModel.AddColumn(Strings.TreeTableDataColumn,
                                            System.Windows.Forms.HorizontalAlignment.Left,
                                            DeviceNetConnectionRenderer.NormalString,
                                            TextBoxTreeTableViewEditor.TextBox,
                                            true);
        }

        /// <summary>
        /// Adds a new connection to the list
        /// </summary>
        /// <param name="item">the connection to add to this model</param>
        /// <returns>the add list item, if the item could be added; otherwise null.</returns>
        public DeviceNetConnectionSelectNode AddConnection(DeviceNetConnection item)
        {
            DeviceNetConnectionSelectNode newnode = null;
            try
            {
                // BeginUpdate and EndUpdate pair up through finally so the view is not left
                // suspended if building the node throws.
                _view.BeginUpdate();
                // Constructing the node also builds its input and output child nodes, so they are
                // added along with the root.
                newnode = new DeviceNetConnectionSelectNode(item, this);
                this.UnderlyingModel.AddRootNode(newnode);
            }
            finally
            {
                _view.EndUpdate();
            }
            // Null only comes back when an exception is thrown, and that exception still
            // propagates.
            return newnode;
        }

        /// <summary>
        /// Gets the view
        /// </summary>
        public TreeTableView View
        {
            get { return _view; }
        }
    }
}
