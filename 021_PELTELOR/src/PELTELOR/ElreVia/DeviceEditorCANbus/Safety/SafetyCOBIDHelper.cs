/*
 * Compares each configured SRDO's COBID1InConfig with its COBID1. In check-only mode it returns
 * true at the first mismatch; otherwise it saves the communication settings of every mismatching
 * SRDO and returns false.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public class SafetyCOBIDHelper
    {
        //return true in check only mode if ids does not match the config
        public static bool CheckAndChangeCobIds(uint uiNodeId, bool bCheckOnly, IConnector safecon)
        {
            List<SRDO> SRDOConfig = SRDOHelper.LoadFromConfig(safecon);

            foreach (SRDO srdo in SRDOConfig)
            {
                if (srdo.COBID1InConfig != srdo.COBID1)
                {
                    if (!bCheckOnly)
                    {
						srdo.SaveCommSettingsToConfig(safecon);
                    }
                    else
                    {
                        return true;
                    }
                }
            }  
            return false;
        }
	}
}
