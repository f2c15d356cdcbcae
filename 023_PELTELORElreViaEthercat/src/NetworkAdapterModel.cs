/*
 * Tree-table model that lists network adapters as flat rows. The constructor declares the three
 * columns once. AddAdapter then wraps each adapter in a node and adds it as a root node.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;


	class NetworkAdapterModel : AbstractTreeTableModel
	{
		private TreeTableView _view;

		public NetworkAdapterModel(TreeTableView view)
		{
			_view = view;
			// Column order here must match the indexes in NetworkAdapterNode.GetValue: 0 is MAC, 1
			// is name, 2 is description.
			this.UnderlyingModel.AddColumn(Strings.ColumnMacAddress, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.ColumnName, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.ColumnDescription, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public void AddAdapter(NetworkAdapter adapter) 
		{
			NetworkAdapterNode l_adapter = new NetworkAdapterNode(adapter);
			// Every adapter becomes its own root. Adding the same adapter twice yields two rows.
			this.UnderlyingModel.AddRootNode(l_adapter);
		}
	}
}
