/*
 * Tree-table model for the heartbeat dialog, with three columns: an enable check box, a node ID
 * edited from 0 to 127, and a time edited from 0 to 65535 in steps of 10. AddHeartbeatNode wraps
 * each entry in a root row, suspending the view's redraw during insertion and resuming it in
 * finally so the view is not left frozen on failure.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	
	internal class HeartbeatSelectModel : AbstractTreeTableModel
	{
        private TreeTableView _view;
        public HeartbeatSelectModel(TreeTableView view)
		{
			_view = view;
            UnderlyingModel.AddColumn(Strings.Heartbeat_Enable, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn(Strings.Heartbeat_NodeID, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, NumericTableViewEditor.HeartbeatNodeID, true);
            UnderlyingModel.AddColumn(Strings.Heartbeat_Time, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, NumericTableViewEditor.GuardTime, true);
        }		

		public HeartbeatNode AddHeartbeatNode( HeartbeatProperties item)
		{
            HeartbeatNode node = null;
            try
            {
                _view.BeginUpdate();
                node = new HeartbeatNode(item, this, null);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }

            // Returned so the dialog can set the row's default time and node ID.
            return node;
		}

        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }

    }
}
