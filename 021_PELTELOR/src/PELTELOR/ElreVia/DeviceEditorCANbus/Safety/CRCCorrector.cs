/*
 * Recalculates and stores the CRC of every SRDO of one safe remote device in the primary project.
 * FixCRCs checks the device out for modification and loads the SRDOs from its safety remote device
 * connector. It sets each CRC from the SRDO's own settings and saves it back. The finally block
 * always hands the object back, with success true only when the connector existed and every SRDO
 * was saved without an exception.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// Sets the CRC of each SRDO of a safe remote device to the one its settings give.
    /// </summary>
    public static class CRCCorrector
    {
        public static void FixCRCs(Guid deviceGuid)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, deviceGuid);
            bool bSuccess = false;
            try
            {
                IConnector connector = CANHelper.GetSafetyRemoteDeviceConnector(CANHelper.GetDeviceObject(meta));
                if (connector != null)
                {
                    foreach (SRDO srdo in SRDOHelper.LoadFromConfig(connector))
                    {
                        srdo.CRC = srdo.CalcCRC();
                        srdo.SaveCommSettingsToConfig(connector);
                    }
                    bSuccess = true;
                }
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(meta, bSuccess, null);
            }
        }
    }
}
