using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// This factory creates an instance of CanOpenAdditionalDtmControl
	/// </summary>
	[TypeGuid("{33FF6657-F0D3-4fc9-AEEF-6942F02D1090}")]
	public class CanOpenAdditionalDtmControlFactory: IFdtAdditionalControlFactory
	{
		#region IFdtAdditionalControlFactory Members

		/// <summary>
		/// This method will be called by device editor to determine if the area for additional parameter settings should appear
		/// </summary>
		/// <param name="deviceObject">Specifies the currently selected device object.</param>
		/// <param name="connector">Specifies the currently selected connector.</param>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			
			// only if slave device
			if (connector.ModuleType == CANConstants.REMOTE_DEVICE)
			{

				// A missing attribute counts as false; any casing of "true" counts as true.
				string sValue = deviceObject.Attributes["ignoreDtmProcessChannels"];
				bool bIgnoreDtmProcessChannels;
				if (sValue != null && sValue.ToUpperInvariant() == "TRUE")
				{

					bIgnoreDtmProcessChannels = true;
				}
				else
				{

					bIgnoreDtmProcessChannels = false;
				}

				// Ignoring DTM process channels hides the extra parameter panel, reported as -1
				// like a non-matching connector.
				if (bIgnoreDtmProcessChannels == true)
				{

					return -1;
				}
				else
				{

					// A non-negative value means a match; 200 is the priority this factory reports
					// for remote devices.
					return 200;
				}

			}
			return -1;
		}

		/// <summary>
		/// Gets an instance of AdditionalDtmParameter.
		/// </summary>
		/// <param name="connector">Specifies the CANopen connector object to get the control for.</param>
		/// <param name="connEditorFrame">The parent IConnectorEditorFrame.</param>
		/// <returns>The control displayed by the device editor additionally to the DTM user interface.</returns>
		public IFdtAdditionalControl GetAdditionalControl(IConnector connector, IConnectorEditorFrame connEditorFrame)
		{
			// A new parameter control is built for each request, bound to the given connector and
			// its editor frame.
			return new AdditionalDtmParameter(connector, connEditorFrame);
		}

		#endregion
	}
}
