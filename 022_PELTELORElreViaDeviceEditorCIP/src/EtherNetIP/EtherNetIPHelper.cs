/*
 * Static lookups over the device tree of an EtherNet/IP configuration. They pick connectors out of
 * a device object by module type and role, test a device's identity, follow a used child connector
 * up to its parent connector, and read RPI and IP address parameters. They also climb to the
 * top-level device and find the required library that matches a scanner. None of the methods keeps
 * state; each reads only its arguments or what APEnvironment returns. GetAssignedScanner combines
 * CheckChildConnectorUsed with GetParentConnector, and GetRequiredLib falls back on
 * IsELREVIAScanner, whose device-object overload goes through GetScannerConnector.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public static class EtherNetIPHelper
    {
        #region Helper-Methods
        /// <summary>
        /// The first property that can answer decides the result: an IDeviceProperty with a
        /// non-null identification is compared by its Type, and an IExplicitConProperty by its
        /// ModuleType. Other properties, and device properties without an identification, are
        /// skipped. The result is false when no property qualifies.
        /// </summary>
        public static bool IsDeviceTypeOf(IMetaObjectStub mosdevice, int DeviceType)
        {
            bool retvalue = false;
            foreach (IObjectProperty property in mosdevice.Properties)
            {
                if (property is IDeviceProperty && (property as IDeviceProperty).DeviceIdentification != null)
                {
                    retvalue = ((property as IDeviceProperty).DeviceIdentification).Type == DeviceType;
                    break;
                }
                else if (property is IExplicitConProperty)
                {
                    retvalue = (property as IExplicitConProperty).ModuleType == DeviceType;
                    break;
                }
            }
            return retvalue;
        }

        public static bool IsELREVIAScanner(IConnector scanner)
        {
            // A null connector gives false; throws if its device object or its identification is
            // null. The comparison is exact and case sensitive.
            return scanner != null && scanner.GetDeviceObject().DeviceIdentification.Id.Equals("0000 100B");
        }

        public static bool IsELREVIAScanner(IDeviceObject scanner)
        {
            // Returns false when the device has no scanner connector.
            IConnector scannerCon = GetScannerConnector(scanner);
            return IsELREVIAScanner(scannerCon);
        }

        /// <summary>
        /// Gets the connector of the scanner module (IConnector) the remote adapter is assigned to, 
        /// or null if the adapter is not assigned to a scanner module.
        /// </summary>
        /// <param name="remoteAdapter"></param>
        /// <returns></returns>
        public static IConnector9 GetAssignedScanner(IDeviceObject remoteAdapter)
        {
            // The loop does not stop at a match, so when several connectors report a used child
            // slot, the parent of the last one is returned. A null remoteAdapter gives null, and
            // the direct cast throws if the parent connector found is not an IConnector9.
            IConnector9 assignedScanner = null;
            if (null != remoteAdapter)
            {
                foreach (IConnector conAdapter in remoteAdapter.Connectors)
                {
                    //es genügt nur ein Connector der Baugruppe zu prüfen, 
                    //da eine Baugruppe immer nur genau einem Scanner zu geordnet sein kann
                    if (CheckChildConnectorUsed(conAdapter))
                    {
                        assignedScanner = (IConnector9)GetParentConnector(conAdapter);
                    }
                }
            }
            return assignedScanner;
        }

        /// <summary>
        /// Gets the client connector of the remote adapter used to connect to the scanner. 
        /// </summary>
        /// <param name="remoteAdapter">Remote adapter</param>
        /// <returns>Client connector of the remote adapter</returns>
        public static IConnector10 GetAdapterConnector(IDeviceObject remoteAdapter)
        {
            IConnector10 adapterConnector = null;
            // Only the module type is checked here, not the role; the first connector with
            // ModuleType 101 wins, and null is returned when there is none. A null remoteAdapter
            // throws in the loop.
            foreach (IConnector con in remoteAdapter.Connectors)
            {
                if (con.ModuleType == 101)
                {
                    adapterConnector = (IConnector10)con;
                    break;
                }
            }
            return adapterConnector;
        }

        /// <summary>
        /// Gets the scanner connector of the scanner module used to connect to the remote adapter. 
        /// </summary>
        /// <param name="scanner">Scanner</param>
        /// <returns>Scanner connector of the scanner</returns>
        public static IConnector10 GetScannerConnector(IDeviceObject scanner)
        {
            IConnector10 scannerConnector = null;
            foreach (IConnector con in scanner.Connectors)
            {
                // Both conditions must hold, so a connector of ModuleType 100 in the child role is
                // not taken.
                if (con.ModuleType == 100 && con.ConnectorRole == ConnectorRole.Parent)
                {
                    scannerConnector = (IConnector10)con;
                    break;
                }
            }
            return scannerConnector;
        }

        /// <summary>
        /// Returns the first connector of the local adapter with ModuleType 120 in the parent role,
        /// or null when there is none.
        /// </summary>
        public static IConnector10 GetLocalAdapterConnector(IDeviceObject localAdapter)
        {
            IConnector10 adapterConnector = null;
            foreach (IConnector con in localAdapter.Connectors)
            {
                if (con.ModuleType == 120 && con.ConnectorRole == ConnectorRole.Parent)
                {
                    adapterConnector = (IConnector10)con;
                    break;
                }
            }
            return adapterConnector;
        }

        /// <summary>
        /// Same search as for the local adapter, but for ModuleType 102 in the child role.
        /// </summary>
        public static IConnector10 GetLocalModuleConnector(IDeviceObject localModule)
        {
            IConnector10 moduleConnector = null;
            foreach (IConnector con in localModule.Connectors)
            {
                if (con.ModuleType == 102 && con.ConnectorRole == ConnectorRole.Child)
                {
                    moduleConnector = (IConnector10)con;
                    break;
                }
            }
            return moduleConnector;
        }


        #region internals
        internal static IConnector GetParentConnector(IConnector connector)
        {
            // Goes one level up the I/O module tree from the given connector, which must implement
            // both IConnector9 and IConnector5, otherwise the call fails before iterating. The
            // result is null when there is no parent or the parent is not a connector. The using
            // blocks dispose the iterator and the editor helper on every path, including the early
            // return.
            using (IIoModuleIterator iterator = ((IConnector5)(connector as IConnector9)).CreateModuleIterator())
            {
                if (iterator.MoveToParent())
                {
                    if (iterator.Current.IsConnector)
                    {
                        using (IIoModuleEditorHelper helper = iterator.Current.CreateEditorHelper())
                        {
                            return helper.GetConnector(/*allSlots=*/false);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A connector counts as used when any of its slot adapters has a first module entry other
        /// than Guid.Empty. Empty module arrays and other adapter kinds do not count.
        /// </summary>
        internal static bool CheckChildConnectorUsed(IConnector con)
        {
            foreach (IAdapter adapter in con.Adapters)
            {
                if (adapter is ISlotAdapter)
                {
                    if (adapter.Modules.Length > 0 && adapter.Modules[0] != Guid.Empty)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion internals

        public static UInt32 GetRPI(IConnector adapter, long lConnectionParameterID)
        {
            IParameter param = null;

            // Zero is the not-found value: it is returned when the parameter id is absent, the
            // lookup gives null, or there is no RPI sub-element. Conversion errors from
            // Convert.ToUInt32 are not caught here.
            UInt32 rpi = 0;

            if (adapter.HostParameterSet.Contains(lConnectionParameterID))
            {
                param = adapter.HostParameterSet.GetParameter(lConnectionParameterID);
                if (param != null) // kann durch umstecken dazwischenkommen, dh null sein
                {
                    if (param.HasSubElements && param.SubElements.Contains("RPI"))//RPI == implementation of standard property RPI
                    {
                        rpi = System.Convert.ToUInt32(  param.SubElements["RPI"].Value  );
                    }
                }
            }

            return rpi;
        }
        public static string GetIP(IConnector adapter)
        {
            IParameter    param   = null;
            // An empty string is the not-found value; otherwise any blanks inside the stored value
            // are stripped before it is returned.
            string        sipaddr = "";

            if (adapter.HostParameterSet.Contains(CIPConstants.ETHERNETIP_IPADDRESS))
            {
                param = adapter.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_IPADDRESS);
                if (param != null) // kann durch umstecken dazwischenkommen, dh null sein
                {
                    sipaddr =  param.Value;
                    sipaddr = sipaddr.Replace(" ", ""); // eigentlich unnötig weil vom parameter erzwungen

                }
            }

            return sipaddr;
        }
        #endregion

        #region Methods to verify (see EtherCAT)
        public static IDeviceObject GetPLCDevice(Guid guiddevice)
        {
            IDeviceObject aDevice = null;

            // The top-level stub is resolved first and then opened for reading. The result is null
            // when the guid is empty or unknown, or when the root object is not an IDeviceObject.
            IMetaObjectStub aPLCMetaObjStub = GetPLCMetaObjStub(guiddevice);

            if (aPLCMetaObjStub != null)
            {
                IMetaObject  aObj = null;

                aObj = APEnvironment.ObjectMgr.GetObjectToRead(aPLCMetaObjStub.ProjectHandle, aPLCMetaObjStub.ObjectGuid);
                if (aObj != null && aObj.Object != null && aObj.Object is IDeviceObject)
                {
                    aDevice = aObj.Object as IDeviceObject;
                }
            }

            return aDevice;
        }


        public static IDeviceObject GetPLCDevice(IMetaObjectStub devicestub)
        {
            IDeviceObject aDevice = null;

            // devicestub is read without a null check, so a null stub throws here. Only its
            // ObjectGuid is passed on, and the lookup starts in the primary project.
            IMetaObjectStub aPLCMetaObjStub = GetPLCMetaObjStub(devicestub.ObjectGuid); ;

            if (aPLCMetaObjStub != null)
            {
                IMetaObject  aObj = null;

                aObj = APEnvironment.ObjectMgr.GetObjectToRead(aPLCMetaObjStub.ProjectHandle, aPLCMetaObjStub.ObjectGuid);
                if (aObj != null && aObj.Object != null && aObj.Object is IDeviceObject)
                {
                    aDevice = aObj.Object as IDeviceObject;
                }
            }

            return aDevice;
        }


        public static IDeviceObject GetPLCDevice(IDeviceObject device)
        {
           IDeviceObject aDevice = null;   
    
           // A null device or a missing meta object gives null instead of an exception.
           if (device != null && device.MetaObject != null)
            {
           aDevice = EtherNetIPHelper.GetPLCDevice(device.MetaObject as IMetaObjectStub);
           }
            return aDevice;
        }

        public static IMetaObjectStub GetPLCMetaObjStub(Guid guiddevice)
        {
            IMetaObjectStub mos = null;
            int projecthandle = 0;


            // Guid.Empty returns null before any lookup is made.
            if (guiddevice == Guid.Empty)
            {
                return null;
            }

            // Without a primary project the handle stays 0, and the lookup runs with that handle.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                projecthandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projecthandle, guiddevice);


            // Follows ParentObjectGuid links until it reaches a stub without a parent. For a chain
            // A to B to C, where C has an empty parent guid, three lookups run and C is returned.
            // If a lookup on the way returns null, the result is null.
            while (mos != null && mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
            }

            return mos;
        }
        #endregion

        #region
        public static IRequiredLib GetRequiredLib(IConnector scanner)
        {
            // Any connector that is not an IConnector10 becomes null here, so the method returns
            // null for it.
            scanner = (scanner as IConnector10);
            IRequiredLib requiredlib = null;
            if ((scanner != null)
                && ((scanner as IConnector2).DriverInfo != null)
                && ((scanner as IConnector2).DriverInfo.RequiredLibs != null)
                && scanner.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE))
            {
                IParameter par = scanner.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE);
                string reqlibName = "";
                // When sub-element 3 exists, it names the library. Otherwise only a connector with
                // the identification checked by IsELREVIAScanner falls back to
                // Strings.IoDrvEtherNetIP, and any other scanner searches with an empty name.
                if (par.SubElements.Count > 3)
                {
                    reqlibName = par.SubElements[3].Value;
                }
                else if (IsELREVIAScanner(scanner))
                {
                    reqlibName = Strings.IoDrvEtherNetIP;
                }

                // The first exact, case-sensitive name match wins. Each entry is cast to
                // IRequiredLib4, so an entry of another type throws.
                foreach (IRequiredLib4 reqlib in (scanner as IConnector10).DriverInfo.RequiredLibs)
                {
                    if (reqlib.LibName.Equals(reqlibName))
                    {
                        requiredlib = reqlib;
                        break;
                    }
                }
            }
            return requiredlib;
        }
        #endregion
    }
}
