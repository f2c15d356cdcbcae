using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	///  <summary> Editor for a CAN(open) device. </summary>
	public class CANopenDeviceConnectorEditor: CANbusConnectorEditorBase
	{
		/// <summary> default constructor </summary>
		public CANopenDeviceConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) : base(deviceObject, connector, paramFilter)
		{
		}

		#region public methods
		/// <summary> reloads the whole device </summary>
		public override void Reload()
		{
			// Passes null to the shared reload so the whole device is reloaded rather than a
			// single part; Save writes nothing back because the editor only shows data.
			GeneralReload(null);
		}

		/// <summary>
		/// Save device.
		/// </summary>
		/// <param name="bCommit">Is called from commit()?</param>
		public override void Save(bool bCommit)
		{

		}

		#endregion // public methods
	}
}
