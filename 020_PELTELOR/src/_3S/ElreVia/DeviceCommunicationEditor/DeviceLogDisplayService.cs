/*
 * Shows imported device logger entries to the user by building an ImportedLoggerEntriesDialog from
 * the logger name, the entries and the device GUID, then running it modally over the main frame
 * window.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[TypeGuid("{6CD5D638-F197-48F6-B243-8A7EE3F6231C}")]
	[SystemInterface("_3S.ElreVia.DeviceCommunicationEditor.IDeviceLogDisplayService")]	
	public class DeviceLogDisplayService : IDeviceLogDisplayService
	{
		public DeviceLogDisplayService()
		{
		}
		#region IDeviceLogDisplayService Members
		
		public void DisplayImportedDeviceLog(System.Guid deviceGuid, string loggerName, IImportedLoggerEntries[] entries)
		{
			ImportedLoggerEntriesDialog dialog = new ImportedLoggerEntriesDialog(loggerName, entries, deviceGuid);
			dialog.ShowDialog(APEnvironment.FrameForm);
		}
		
		#endregion
	}
}
