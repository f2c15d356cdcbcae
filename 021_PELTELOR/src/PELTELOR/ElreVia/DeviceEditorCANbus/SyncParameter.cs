/*
 * Holds the SYNC settings: whether SYNC is disabled, produced or consumed, plus its COB-ID, cycle
 * time and window length.
 */
using PELTELOR.ElreVia.DeviceEditorCANbus.ObjectClone;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public enum SyncType
    {
        DISABLED,
        SYNC_PRODUCING,
        SYNC_CONSUMING            
    }

	public struct SyncParameter
	{
		public SyncType eSyncType;
		public uint	uiSyncCOBID;
		public uint uiSyncCycleTime;
		public uint	uiWindowLength;
	}
}
