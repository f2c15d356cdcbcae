using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// The model for displaying device descriptions which are about to be installed to the device repository.
    /// </summary>
    class DeviceInstallModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Lazily created on first access without locking, so it is meant to be used from the UI
        /// thread only.
        /// </summary>
        private static DeviceInstallModel s_instance;
        /// <summary>
        /// Stays null until the first root node is added; Clear does not reset it, so it can point
        /// at a node that is no longer shown.
        /// </summary>
        private DeviceInstallNode _lastRootNode = null;
        public static DeviceInstallModel Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new DeviceInstallModel();
                }
                return s_instance;
            }
        }

        string _stSearchText = string.Empty;
        /// <summary>
        /// The model has a single unnamed, non-sortable column; the renderer reads the search text
        /// through a delegate, so a later change to SearchText is seen on the next paint without
        /// rebuilding the column.
        /// </summary>
        public DeviceInstallModel()
        {
            UnderlyingModel.AddColumn(
                string.Empty
                , System.Windows.Forms.HorizontalAlignment.Left
                , new RepositoryIconLabelTreeTableViewRenderer(delegate() { return _stSearchText; }, false)
                , TextBoxTreeTableViewEditor.TextBox
                , false);
        }

        /// <summary>
        /// Adds a node to the model, notifies listeners.
        /// </summary>
        /// <param name="parent">The node's parent, may be <c>null</c>.</param>
        /// <param name="stName">The node's name.</param>
        /// <param name="stTooltip">The node's tooltip.</param>
        /// <param name="severity">The node's severity.</param>
        /// <returns>The newly created node.</returns>
        public DeviceInstallNode AddNode(DeviceInstallNode parent, string stName, string stTooltip, ElreVia.DeviceObject.DeviceDescriptionMessageSeverity severity)
        {
            DeviceInstallNode node = new DeviceInstallNode(parent, stName, stTooltip, severity);
            if (parent == null)
            {
                // we added a root node
                UnderlyingModel.AddRootNode(node);
                _lastRootNode = node;
            }
            else
            {
                // The child is already attached by the node constructor, so its index is valid
                // here and listeners are told where it landed.
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));

                // We must update the parent node as well, so that it can realize 
                // that it has new child nodes now!
                RaiseChanged(new TreeTableModelEventArgs(null, -1, parent));
            }
            return node;
        }

        /// <summary>
        /// The last root node added.
        /// </summary>
        public DeviceInstallNode LastRootNode
        {
            get { return _lastRootNode; }
        }

        /// <summary>
        /// Clears all nodes in the model.
        /// </summary>
        public void Clear()
        {
            UnderlyingModel.ClearRootNodes();
        }

        /// <summary>
        /// Only stored; views pick up the new value on their next repaint, no change event is
        /// raised.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _stSearchText;
            }
            set
            {
                _stSearchText = value;
            }
        }

    }
}
