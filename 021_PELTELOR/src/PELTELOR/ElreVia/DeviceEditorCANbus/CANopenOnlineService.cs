using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// This factory creates an instance of CANopenStatusPageAdditionalControl to show a additional control at status page of a CANopen slave device.
	/// </summary>
	[TypeGuid("{0396FBEA-8532-4312-B4CC-C05BBB1D6229}")]
	public class CanOpenOnlineService : IStatusPageAdditionalControlFactory
	{
		#region IStatusPageAdditionalControlFactory Members

		/// <summary>
		/// This method will be called by the device editor to determine if for the specified connector the additional status page control should be displayed.
		/// </summary>
		/// <param name="deviceObject">Specifies the currently selected device object.</param>
		/// <param name="connector">Specifies the currently selected connector.</param>
		public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{            
			// The panel is offered only for a remote slave connector; every other connector
			// returns false without touching the FDT environment.
			if (connector.ModuleType == CANConstants.REMOTE_DEVICE && connector.ConnectorRole == ConnectorRole.Slave)
			{
				// Any exception while locating the manager or checking it is swallowed, so the
				// status page simply shows no extra panel.
				try
				{
					if(APEnvironment.ExistsFdtCommunication)
					{
						// The online services apply only when the CANopen manager above this slave
						// is itself driven by a DTM.
						IDeviceObject canOpenManager = CANHelper.GetCanOpenManagerDevice(deviceObject);
						return CANHelper.IsDTMDevice(canOpenManager);						
					}
				}
				catch{}
			}

			return false;
		}

		/// <summary>
		/// This method will be called by the device editor to get an instance of the additional control.
		/// </summary>
		/// <param name="deviceObject">Specifies the currently selected device object.</param>
		/// <param name="connector">Specifies the currently selected connector.</param>
		public IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector)
		{
			// A new holder is returned on every call; connector ID and frame are set on it
			// afterwards through its properties.
			return new CANopenStatusPageAdditionalControl();
		}
		#endregion
	}


	/// <summary>
	/// This class holds an instance of a user control for the status page of a CANopen device.
	/// </summary>
	public class CANopenStatusPageAdditionalControl : IStatusPageAdditionalControl
	{
		/// <summary>
		/// Set by the device editor; passed on to the OnlineServices control through this holder.
		/// </summary>
		private IConnectorEditorFrame _ParentFrame;
		private int _ConnectorId;

		#region IStatusPageAdditionalControl Members

		/// <summary>
		/// This property gets or sets the connector ID of the slave where the additional control should be shown.
		/// </summary>
		public int ConnectorId
		{
			get
			{
				return _ConnectorId;
			}
			set
			{
				_ConnectorId = value;
			}
		}


		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return _ParentFrame;
			}
			set
			{
				_ParentFrame = value;
			}
		}

		/// <summary>
		/// This methods returns the instance of OnlineServices user control.
		/// </summary>
		public UserControl GetControl()
		{
			// The control receives this holder, so it reads the connector ID and frame at the time
			// it needs them, not when it is created.
			OnlineServices onlineServices = new OnlineServices(this);
			return onlineServices;
		}
		#endregion
	}
}
