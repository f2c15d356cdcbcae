using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// A page of the gateway configuration form; it edits the configuration of the form's
	/// gateway controller.
	/// </summary>
	internal class RouterPage : UserControl
	{
		private GatewayController _gatewayController;

		public void Initialize(GatewayController gatewayController)
		{
			_gatewayController = gatewayController;
		}
	}
}
