/*
 * Reads and writes a four-part configuration version that is stored as one packed unsigned 32-bit
 * number in the host parameters of connectors with module type 100 or 101. The device-level
 * methods pick such a connector and delegate to the connector-level ones. The required version
 * sits under parameter id 2009, and reads fall back to 3.5.4.0. UpdateConfiguration compares the
 * stored version with the required one. It adds remote adapter instances when the stored version
 * is missing or lower and removes them when it is higher, then writes the required version as the
 * stored one.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Every device-level method here ignores connectors whose ModuleType is neither 100 nor 101.
    /// </summary>
    public class ENIPConfigVersionManager
    {
        /// <summary>
        /// It gets the Required Configuration Version of the connector /IO Manager
        /// </summary>
        public static Version GetRequiredConfigVersion(IDeviceObject manager)
        {
            return ReadConfigVersionParam(manager, 2009L);
        }

        /// <summary>
        /// It gets the Required Configuration Version of the connector / IO Manager
        /// </summary>
        public static Version GetRequiredConfigVersion(IConnector connector)
        {
            return ReadConfigVersionParam(connector, 2009L);
        }

        /// <summary>
        /// It gets the Configuration Version of the device parameter.
        /// </summary>
        public static Version GetConfigVersion(IDeviceObject device)
        {
            return ReadConfigVersionParam(device, 1879052288L);
        }

        /// <summary>
        /// It tells if the device has the configuration parameter "ConfigVersion" in the connector/host parameter.
        /// </summary>
        public static bool HasConfigVersionParam(IDeviceObject device)
        {
            if (device != null)
            {
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.HostParameterSet != null)
                    {
                        if (connector.ModuleType == 100 || connector.ModuleType == 101)
                        {
                            // Only the first connector with a host parameter set and module type
                            // 100 or 101 decides the result; later connectors are not examined.
                            return HasConfigVersionParam(connector);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// It tells if the device has the configuration parameter "RequiredConfigVersion" in the connector/host parameter.
        /// </summary>
        public static bool HasRequiredConfigVersionParam(IDeviceObject device)
        {
            if (device != null)
            {
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.HostParameterSet != null)
                    {
                        if (connector.ModuleType == 100 || connector.ModuleType == 101)
                        {
                            // Same first-match rule as HasConfigVersionParam(IDeviceObject),
                            // applied to the required-version parameter.
                            return HasRequiredConfigVersionParam(connector);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// It tells if the connector holds the parameter "ConfigVersion" in it's host parameters
        /// </summary>
        public static bool HasConfigVersionParam(IConnector connector)
        {
            bool bResult = false;
            if (connector == null)
            {
                return false;
            }
            // The caller must make sure HostParameterSet is not null; the device overload checks
            // this before calling.
            if (connector.HostParameterSet.Contains(CIPConstants.ETHERNETIP_CONFIG_VERSION))
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// It tells if the connector holds the parameter "RequiredConfigVersion" in it's host parameters
        /// </summary>
        public static bool HasRequiredConfigVersionParam(IConnector connector)
        {
            bool bResult = false;
            if (connector == null)
            {
                return false;
            }
            // Parameter id 2009 is the one the required-version getters and
            // SetRequiredConfigVersion use.
            if (connector.HostParameterSet.Contains(2009L))
            {
                bResult = true;
            }
            return bResult;
        }

        public static bool UpdateConfiguration(IDeviceObject scanner)
        {
            // The || short-circuits, so the version comparison runs only when the stored parameter
            // exists.
            if ((!HasConfigVersionParam(scanner)) || (GetConfigVersion(scanner) < GetRequiredConfigVersion(scanner)))
            {
                // New Config version is higher than old one
                AddRemoteAdapterInstances(scanner);
            }
            else if (HasConfigVersionParam(scanner) && GetConfigVersion(scanner) > GetRequiredConfigVersion(scanner))
            {
                // New Config version is lower than old one
                RemoveRemoteAdapterInstances(scanner);
            }
            // Runs on every path, so after a successful write the stored version equals the
            // required one and a second call changes no instances.
            return SetVersion(scanner, GetRequiredConfigVersion(scanner));
        }

        /// <summary>
        /// It sets the config version of the connector parameter.
        /// </summary>
        public static bool SetVersion(IConnector connector, Version Version)
        {
            bool bResult = false;
            try
            {
                // Assemble the version number
                uint uiVersionNumber;
                uiVersionNumber = (uint)Version.Revision;
                uiVersionNumber += (uint)(Version.Build << 8);
                uiVersionNumber += (uint)(Version.Minor << 16);
                uiVersionNumber += (uint)(Version.Major << 24);

                // A missing parameter is created as a read-only UDINT named ConfigVersion, so the
                // first call on a connector both adds and fills it.
                IParameter parameter = connector.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_CONFIG_VERSION);
                if (parameter == null)
                {
                    parameter = connector.HostParameterSet.AddParameter(CIPConstants.ETHERNETIP_CONFIG_VERSION, "ConfigVersion", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT");
                }
                if (parameter != null)
                {
                    // Stored as the decimal string of the packed number, which
                    // ReadConfigVersionParam parses back through the IEC integer converter.
                    parameter.Value = uiVersionNumber.ToString();
                    bResult = true;
                }
            }
            catch
            {
            }
            // False when the parameter could neither be found nor added, or when any step threw,
            // such as on a null connector or Version.
            return bResult;
        }

        /// <summary>
        /// It sets the config version of the connector parameter.
        /// </summary>
        public static bool SetRequiredConfigVersion(IConnector connector, Version Version)
        {
            bool bResult = false;
            try
            {
                if (connector != null)
                {
                    // Assemble the version number
                    uint uiVersionNumber;
                    uiVersionNumber = (uint)Version.Revision;
                    uiVersionNumber += (uint)(Version.Build << 8);
                    uiVersionNumber += (uint)(Version.Minor << 16);
                    uiVersionNumber += (uint)(Version.Major << 24);

                    // Parameter id 2009 is created as a read-only UDINT named
                    // RequiredConfigVersion when missing.
                    IParameter parameter = connector.HostParameterSet.GetParameter(2009L);
                    if (parameter == null)
                    {
                        parameter = connector.HostParameterSet.AddParameter(2009L, "RequiredConfigVersion", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT");
                    }
                    if (parameter != null)
                    {
                        parameter.Value = uiVersionNumber.ToString();
                        bResult = true;
                    }
                }
            }
            catch
            {
            }
            return bResult;
        }

        /// <summary>
        /// It sets the config version of the device parameter.
        /// </summary>
        public static bool SetRequiredConfigVersion(IDeviceObject device, Version Version)
        {
            bool bResult = false;
            try
            {
                if (device != null)
                {
                    foreach (IConnector connector in device.Connectors)
                    {
                        if (connector.ModuleType == 100 || connector.ModuleType == 101)
                        {
                            // Writes only to the first connector with module type 100 or 101 and
                            // then stops; without one the result stays false.
                            bResult = SetRequiredConfigVersion(connector, Version);
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return bResult;
        }

        /// <summary>
        /// It sets the config version of the device parameter.
        /// </summary>
        public static bool SetVersion(IDeviceObject deviceToModify, Version Version)
        {
            bool bResult = false;
            try
            {
                if (deviceToModify != null)
                {
                    foreach (IConnector connector in deviceToModify.Connectors)
                    {
                        if (connector.ModuleType == 100 || connector.ModuleType == 101)
                        {
                            // Same first-match rule as SetRequiredConfigVersion(IDeviceObject,
                            // Version); the connector write swallows its own exceptions and
                            // reports them as false.
                            bResult = SetVersion(connector, Version);
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return bResult;
        }

        /// <summary>
        /// Creates one remote adapter instance per child of the scanner connector, using library,
        /// program and creation text read from the scanner's remote-adapter-instance parameter.
        /// </summary>
        private static bool AddRemoteAdapterInstances(IDeviceObject scanner)
        {
            bool bResult = false;
            if (scanner != null)
            {
                IConnector10 scannerConnector = EtherNetIPHelper.GetScannerConnector(scanner);
                if (scannerConnector != null)
                {
                    if (scannerConnector.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE))
                    {
                        IParameter inputList = scannerConnector.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE);
                        string lib = "";
                        string prog = "";
                        string sCreate = "";
                        // Taken together, the three count tests require at least three
                        // sub-elements, read by position as library, program and creation text.
                        if (inputList.SubElements.Count > 0 && inputList.SubElements.Count > 1 && inputList.SubElements.Count > 2)
                        {
                            lib = inputList.SubElements[0].Value;
                            prog = inputList.SubElements[1].Value;
                            sCreate = inputList.SubElements[2].Value;

                            // Without a required library on the scanner connector nothing is
                            // created and the result stays false.
                            IRequiredLib requiredLib = EtherNetIPHelper.GetRequiredLib(scannerConnector);
                            if (requiredLib != null)
                            {
                                foreach (IIoProvider2 ioProvider in ((IIoProvider2)scannerConnector).Children)
                                {
                                    IConnector10 adapterSlaveConnector = (IConnector10)ioProvider;
                                    if (adapterSlaveConnector != null)
                                    {
                                        // The instance goes onto the child's device object; the
                                        // result turns true once any child was processed.
                                        RemoteAdapterInstance.CreateNewInstance(adapterSlaveConnector.GetDeviceObject(), requiredLib, lib, prog, sCreate);
                                        bResult = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Undoes AddRemoteAdapterInstances by removing the child's FB instance and its required
        /// library.
        /// </summary>
        private static bool RemoveRemoteAdapterInstances(IDeviceObject scanner)
        {
            bool bResult = false;
            bool bFinished = false;
            if (scanner != null)
            {
                IConnector10 scannerConnector = EtherNetIPHelper.GetScannerConnector(scanner);
                if (scannerConnector != null)
                {
                    foreach (IIoProvider2 ioProvider in ((IIoProvider2)scannerConnector).Children)
                    {
                        foreach (IRequiredLib requiredLib in ioProvider.DriverInfo.RequiredLibs)
                        {
                            IConnector10 adapterSlaveConnector = (IConnector10)ioProvider;
                            if (adapterSlaveConnector != null)
                            {
                                foreach (IFbInstance fbinstance in requiredLib.FbInstances)
                                {
                                    // An FB instance belongs to this child when its variable name
                                    // equals the child's object name.
                                    if (fbinstance.Instance.Variable.Equals(ioProvider.GetMetaObject().Name))
                                    {
                                        ((IFbInstanceList2)requiredLib.FbInstances).RemoveFbInstance(fbinstance);
                                        ((IRequiredLibsList2)((IConnector2)adapterSlaveConnector).DriverInfo.RequiredLibs).RemoveRequiredLib(requiredLib);
                                        // The breaks leave the FbInstances and RequiredLibs loops
                                        // right after removing from those collections, so neither
                                        // enumeration goes on over a changed collection. bFinished
                                        // is never reset, so for every later child only its first
                                        // required library is examined.
                                        bFinished = true;
                                        bResult = true;
                                        break;
                                    }
                                }
                                if (bFinished)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return bResult;
        }

        #region private Methods

        /// <summary>
        /// It returns the config version read from the connector parameter defined by the parameter Id "lParamId".
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="lParamId"></param>
        /// <returns>The version or null if the parameter is not found.</returns>
        private static Version ReadConfigVersionParam(IConnector connector, long lParamId)
        {
            Version result = null;
            if (connector.ModuleType == 100)
            {
                result = new Version(3, 5, 4, 0);
            }
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object value = default(object);
            TypeClass typeClass = default(TypeClass);
            try
            {
                if (connector.HostParameterSet.Contains(lParamId))
                {
                    IParameter parameter = connector.HostParameterSet.GetParameter(lParamId);
                    converterFromIEC.GetInteger(parameter.Value, out value, out typeClass);
                    byte[] integerAsBytes = BitConverter.GetBytes(Convert.ToUInt32(value));
                    if (integerAsBytes.Length == 4)
                    {
                        result = new Version(integerAsBytes[3], integerAsBytes[2], integerAsBytes[1], integerAsBytes[0]);
                    }
                }
            }
            catch
            {
            }
            // A missing parameter, a failed conversion or a value outside the UInt32 range leaves
            // the module-type start value in place.
            return result;
        }

        /// <summary>
        /// It returns the config version read from the device parameter defined by the parameter Id "lParamId".
        /// </summary>
        /// <param name="device"></param>
        /// <param name="lParamId"></param>
        private static Version ReadConfigVersionParam(IDeviceObject device, long lParamId)
        {
            // Returned unchanged when the device, its connector list or the converter is null, or
            // when no connector has module type 100 or 101.
            Version version = new Version(3, 5, 4, 0);

            // The converter is fetched here only to require it before reading; the connector
            // overload fetches its own.
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            if (device != null && device.Connectors != null && converterFromIEC != null)
            {
                foreach (IConnector connector in device.Connectors)
                {
                    // If several type-100 or type-101 connectors exist, the last one wins. Its read
                    // can still fall back to 3.5.4.0.
                    if (connector.HostParameterSet != null && (connector.ModuleType == 100 || connector.ModuleType == 101))
                    {
                        version = ReadConfigVersionParam(connector, lParamId);
                    }
                }
            }

            return version;
        }

        #endregion
    }
}
