/*
 * Tree-table model that shows gateway parameters as rows of a name column and a value column.
 * Refill rebuilds the rows from the parameter descriptions and keeps the parameter set, and each
 * row reads and writes its value through GetGatewayParameter and SetGatewayParameter on that
 * shared set. Refill must run before those calls, because _gwParams stays null until then.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  internal class DefaultEditorModel : AbstractTreeTableModel {
	private IGatewayParams _gwParams;
	private IGatewayParamDescription[] _gwParamDescs;

	internal DefaultEditorModel() {
	  // The two columns differ only in header text and the last flag, which is false for the name
	  // column and true for the value column.
	  UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnParameterName"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
	  UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnValueName"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
	}

	internal void Refill(IGatewayParamDescription[] gwParamDescs, IGatewayParams gwParams)
	{
	  _gwParams = gwParams;
	  _gwParamDescs = gwParamDescs;
	  // Clearing first means calling Refill again replaces the rows instead of appending
	  // duplicates.
	  UnderlyingModel.ClearRootNodes();
	  foreach (IGatewayParamDescription paramDesc in _gwParamDescs)
	  {
		//Exclude all entries of type, that are read-only
		if (!(paramDesc is IGatewayParamDescription2) || !((IGatewayParamDescription2)paramDesc).ReadOnly)
		  UnderlyingModel.AddRootNode(new ParameterNode(this, paramDesc));
	  }
	}

	internal IGatewayParams GetGatewayParams()
	{
	  return _gwParams;
	}

	internal object GetGatewayParameter(ParameterNode node)
	{
	  return _gwParams[node.ParameterId];
	}

	internal void SetGatewayParameter(ParameterNode node, object value)
	{
	  _gwParams[node.ParameterId] = value;
	  // After the write, the change event carries the node's index so the view can redraw that
	  // row.
	  RaiseChanged(new TreeTableModelEventArgs(null, Sentinel.GetIndex(node), node));
	}
  }
}
