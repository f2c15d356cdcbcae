/*
 * Flags for the heartbeat, node guarding, emergency, time and sync services a device offers, plus
 * a map from baud rate to whether it is supported.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

  public class SupportedFunctions
  {

    public bool bHeartbeatProducing = false;
    public bool bHeartbeatConsuming = false;
    public bool bNodeguarding = false;
    public bool bEMCY = false;
    public bool bTIME = false;
    public bool bSyncProducing = false;

    #region CAN8
    public Dictionary<uint, bool> dtBaudrateSupported = new System.Collections.Generic.Dictionary<uint, bool>();
    #endregion 

  }

}
