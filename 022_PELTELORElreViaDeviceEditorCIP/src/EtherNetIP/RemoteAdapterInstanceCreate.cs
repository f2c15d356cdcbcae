/*
 * Adds a function block instance for a remote EtherNet/IP adapter to a required library of its
 * driver info. CreateNewInstance works on a modifiable copy when the adapter is read-only and
 * picks the first connector that CheckChildConnectorUsed accepts. There it finds or adds the
 * library through FindLib and adds the instance named after the adapter. The finally block writes
 * back only a copy it checked out itself.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public static partial class RemoteAdapterInstance
    {
        /// <summary>
        /// Gives the remote adapter the scanner's required library with a function block instance
        /// of the type that the scanner's description names (namespace and instance type), named
        /// after the adapter object, on the connector that plugs into the scanner. Like the other
        /// methods, a read-only adapter is checked out for modification and written back.
        /// </summary>
        public static void CreateNewInstance(IDeviceObject adapterObject, IRequiredLib requiredLib, string stNameSpace, string stInstanceType, string stTypeGuid)
        {
            IDeviceObject toModifyObject = adapterObject;
            bool bEditorDirtyStatus = false;
            // True when the caller already held the object for modification; then the caller keeps
            // ownership and nothing is written back here.
            bool bEditorWasToModify = true;
            try
            {
                if (!adapterObject.MetaObject.IsToModify)//readonly
                {
                    toModifyObject = APEnvironment.ObjectMgr.GetObjectToModify(adapterObject.MetaObject).Object as IDeviceObject;
                    bEditorWasToModify = false;
                }
                // Namespace "Ns" and type "FB" give "Ns.FB"; an empty or null namespace gives just
                // "FB".
                string stFbName = string.IsNullOrEmpty(stNameSpace) ? stInstanceType : stNameSpace + "." + stInstanceType;
                foreach (IConnector10 con in toModifyObject.Connectors)
                {
                    if (!EtherNetIPHelper.CheckChildConnectorUsed(con))
                        continue;
                    IDriverInfo driverInfo = (con as IConnector2).DriverInfo;
                    IRequiredLib4 adapterLib = FindLib(driverInfo, requiredLib);
                    if (adapterLib == null)
                    {
                        // The identifier and placeholder are passed only when the given library
                        // also implements IRequiredLib4, otherwise null; the lookup then repeats
                        // to get the added entry in its IRequiredLib4 form.
                        IRequiredLib4 lib4 = requiredLib as IRequiredLib4;
                        ((IRequiredLibsList2)driverInfo.RequiredLibs).AddRequiredLib(requiredLib.LibName, requiredLib.Vendor, requiredLib.Version,
                            lib4 == null ? null : lib4.Identifier, lib4 == null ? null : lib4.PlaceHolderLib);
                        adapterLib = FindLib(driverInfo, requiredLib);
                    }
                    ((IFbInstanceList2)adapterLib.FbInstances).AddFbInstance(stFbName, toModifyObject.MetaObject.Name);
                    bEditorDirtyStatus = true;
                    // Only one connector receives the instance.
                    break;
                }
            }
            catch
            {
                // Any exception ends the method quietly; the finally block still runs and returns
                // a checked-out copy with the dirty flag as set so far.
                return;
            }
            finally
            {
                if (toModifyObject.MetaObject != null && toModifyObject.MetaObject.IsToModify && !bEditorWasToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(toModifyObject.MetaObject, bEditorDirtyStatus, null);
                }
            }
        }

        private static IRequiredLib4 FindLib(IDriverInfo driverInfo, IRequiredLib requiredLib)
        {
            // A library matches only when its name, version and vendor are all equal.
            foreach (IRequiredLib4 lib in driverInfo.RequiredLibs)
            {
                if (lib.LibName.Equals(requiredLib.LibName) && lib.Version.Equals(requiredLib.Version) && lib.Vendor.Equals(requiredLib.Vendor))
                    return lib;
            }
            return null;
        }
    }
}
