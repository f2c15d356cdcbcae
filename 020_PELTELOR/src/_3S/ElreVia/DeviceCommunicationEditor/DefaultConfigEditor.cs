using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  public partial class DefaultConfigEditor : UserControl, IGatewayConfigEditor 
  {
	private DefaultEditorModel _editorModel;
	private IGatewayDriver _gwDriver;

	/// <summary>
	/// constructor
	/// </summary>
	public DefaultConfigEditor()
	{
	  InitializeComponent();
	  _editorModel = new DefaultEditorModel(); //must be instantiated before
	  _parameterTableView.Model = _editorModel;
	  _parameterTableView.SelectionChanged += new EventHandler(_parameterTableView_SelectionChanged);
	}

	/// <summary>
	/// Initializes the editor with the gateway driver.
	/// </summary>
	/// <param name="gwDriver">the gateway driver</param>
	/// <param name="lbInfoText">Label where the informations about the selected parameter shall be displayed.</param>
	public void Initialize(IGatewayDriver gwDriver, Label lbInfoText)
	{
	  // Initialize must run before Params is set, because the setter uses both the driver and the
	  // label.
	  if (gwDriver == null)
		throw new ArgumentNullException("gwDriver");

	  _gwDriver = gwDriver;
	  // Hints are written to the caller's label, not one owned by this control.
	  _lbInfoText = lbInfoText;
	  _lbInfoText.Text = Strings.Info_GWDriver_NoInfo;
	}

	private void _parameterTableView_SelectionChanged(object sender, EventArgs e)
	{
	  // Hints appear only for the TCP driver with exactly one row selected. Otherwise the label
	  // keeps its previous text.
	  if ((_gwDriver != null) && (_gwDriver.DriverGuid == GatewayForm.GUID_DRIVER_TCP))
	  {
		if (this._parameterTableView.SelectedNodes.Count == 1)
		{
		  // Column 0 holds the parameter name, which must match the case labels exactly. Unmatched
		  // names leave the text unchanged.
		  string strValue = this._parameterTableView.SelectedNodes[0].CellValues[0] as string;

		  if (strValue != null)
		  {
			switch (strValue)
			{
			  case "Port":
				_lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_Port, "Port");
				break;
			  case "IP-Address":
				_lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_IpAddress, "IP-Address","localhost");
				break;
			  case "Configuration-Port":
				_lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_ConfigurationPort, "Configuration-Port", Strings.Command_ConnectGateway_Name);
				break;
			  default:
				break;
			}
		  }
		}
	  }
	}

	#region IGatewayConfigEditor Members

	/// <summary>
	/// Gets/Sets the gateway parameters which to edit.
	/// </summary>
	/// <value>The gateway parameters.</value>
	public IGatewayParams Params
	{
	  get 
	  {
		// Returns the same object passed to the setter, with edits written into it by the model.
		return _editorModel.GetGatewayParams();
	  }
	  set 
	  {
		IGatewayParams gwParams = value;
		_gwDriver.GetParameterDescriptions();
		if ((_gwDriver != null) && (_gwDriver.DriverGuid == GatewayForm.GUID_DRIVER_TCP))
		{
		  // For TCP, the IP-address hint is the default text until a row is selected.
		  _lbInfoText.Text = string.Format(Strings.Info_GWDriver_TCP_IpAddress, "IP-Address", "localhost");
		}
		// Replaces all rows. Read-only descriptions are filtered out in Refill.
		_editorModel.Refill(_gwDriver.GetParameterDescriptions(), gwParams);
	  }
	}

	/// <summary>
	/// Gets the control for the editor.
	/// </summary>
	/// <value>The control for the editor.</value>
	public Control Control
	{
	  get { return this; }
	}

	#endregion
  }
}
