using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Tree-table model for choosing parameter groups. The column order set in the constructor
    /// fixes the column indices used by the renderers and editors.
    /// </summary>
    internal class ConfigPGSelectModel : AbstractTreeTableModel
    {
        private TreeTableView _view;

        /// <summary>
        /// Creates instance of class ConfigPGSelectModel
        /// </summary>
        /// <param name="view">The view in which the model is displayed</param>
        public ConfigPGSelectModel(TreeTableView view)
        {
            _view = view;
            // The enable checkbox is the only column added with the final flag set to true.
            base.UnderlyingModel.AddColumn(Strings.EnableColumn, HorizontalAlignment.Left, 
                PGOnlyCheckboxTreeTableViewRenderer.Singleton, MySeveralCheckStatesEditor.Checkbox, 
                true);
            base.UnderlyingModel.AddColumn(Strings.PGNSPNColumn, HorizontalAlignment.Left, 
                ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, 
                false);
            base.UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, 
                ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, 
                false);
            base.UnderlyingModel.AddColumn(Strings.Length, HorizontalAlignment.Left, 
                ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox,
                false);
            base.UnderlyingModel.AddColumn(Strings.PGTypeColumn, HorizontalAlignment.Left, 
                ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, 
                false);
        }

        /// <summary>
        /// Adds and returns a new ConfigPGNode for the given parameter group
        /// </summary>
        /// <param name="item">Configuration object whose reference is stored in created ConfigPGNode node</param>
        public ConfigPGNode AddConfigPGNode(ConfigParameterGroup item)
        {
            ConfigPGNode node = null;
            node = new ConfigPGNode(item, this);
            // Every parameter group becomes a root node, so the tree has no group-level nesting.
            this.UnderlyingModel.AddRootNode(node);
            return node;
        }

        /// <summary>
        /// Removes ConfigPGNode from underlying model
        /// </summary>
        /// <param name="node">Node which should be removed</param>
        public bool RemoveConfigPGNode(ConfigPGNode node)
        {
            // Any exception from the underlying model is reported as false instead of being passed
            // on.
            try
            {
                this.UnderlyingModel.RemoveRootNode(node);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the TreeTableView in which the model is displayed.
        /// </summary>
        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }
    }
}
