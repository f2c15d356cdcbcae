/*
 * Decides whether a device description fits beneath a logical object linked to an EL6900 object.
 * The stub resolves to that EL6900 stub, whose device object is read and its connectors scanned;
 * the first connector of module type 1067 makes the description match, and its id decides whether
 * it is hidden.
 */
using System;
using PELTELOR.ElreVia.EthercatDeviceObject;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    [TypeGuid("{7FB31D74-8A17-418b-AC95-31C260F03044}")]
    public class EL6900LogicalDeviceFactory : IDeviceCatalogueFactory
    {
        #region IDeviceCatalogueFactory Members

        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            // Cleared first so each false return, and any visible match, leave it false.
            bDoNotShowDevice = false;
            if (mos != null && typeof(ILogicalObject).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObjectStub el6900Mos = ETCNotification.GetMosEL6900(mos.ProjectHandle, mos.ObjectGuid);
                if (el6900Mos != null)
                {
                    IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, el6900Mos.ObjectGuid);
                    foreach (IConnector conn in (metaObject.Object as IDeviceObject).Connectors)
                    {
                        // Only the first such connector is examined, since both branches return.
                        if (conn.ModuleType == 1067)
                        {
                            // Match is case-insensitive on the device id, so "TwinSAFE" or "FQuameVik"
                            // anywhere in it keeps the device visible.
                            if (devdesc.DeviceIdentification.Id.ToLowerInvariant().Contains("twinsafe") ||
                                devdesc.DeviceIdentification.Id.ToLowerInvariant().Contains("fsoe"))
                                return true;
                            else
                            {
                                // For example, an id of "EL1008" holds neither text, so it matches
                                // but is hidden.
                                bDoNotShowDevice = true;
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached for a null stub, a non-logical type, no EL6900 object, or no 1067 connector.
            return false;
        }

        #endregion
    }    
}
