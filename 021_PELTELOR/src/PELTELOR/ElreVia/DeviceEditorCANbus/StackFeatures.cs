/*
 * Reports which optional CANopen stack features the editor may offer for a device. The constructor
 * finds the CANopen manager device, either the device itself or the one CANHelper locates, and
 * takes its manager connector. If that connector carries the supported-features parameter, the
 * preset flags are overwritten from its sub-elements. The flags stay fixed after construction and
 * are exposed through read-only properties.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class StackFeatures
    {
        private const string s_SDOTimeoutIdentifier = "SDOTimeout"; // not localized
        /// <summary>
        /// Presets: the four SDO and heartbeat features default to supported, and InhibitTime and
        /// EventTime default to unsupported. They stand whenever no manager, connector, features
        /// parameter or matching sub-element is found.
        /// </summary>
        private bool _bSupportsSDOTimeout = true;
        private const string s_SDOJumpToLineIdentifier = "SDOJumpToLine"; // not localized
        private bool _bSupportsSDOJumpToLine = true;
        private const string s_SDOAbortIfErrorIdentifier = "SDOAbortIfError"; // not localized
        private bool _bSupportsSDOAbortIfError = true;
        private const string s_MasterHeartbeatNodeIDIdentifier = "MasterHeartbeatNodeID"; // not localized
        private bool _bSupportsMasterHeartbeatNodeID = true;
        private const string s_InhibitTimeIdentifier = "InhibitTime"; // not localized
        private bool _bSupportsInhibitTime = false;		
        private const string s_EventTimeIdentifier = "EventTime"; // not localized
        private bool _bSupportsEventTime = false;		
		
        public StackFeatures(IDeviceObject device)
        {
            IDeviceObject can_mgr_device;
            IConnector connector = null;
            // A device that is itself the CANopen manager reads its own connector. Any other
            // device asks CANHelper for its manager, and a null result skips the rest.
            if (CANHelper.IsCANopenManager(device.MetaObject))
                can_mgr_device = device;
            else
                can_mgr_device = CANHelper.GetCanOpenManagerDevice(device);
            if (can_mgr_device != null)
                connector = CANHelper.GetCANManagerConnector(can_mgr_device);
            if (connector != null)
            {
                // A missing features parameter leaves every preset in place.
                IParameter featureParam = connector.HostParameterSet.GetParameter(CANConstants.CAN_SUPPORTED_FEATURES);       
                if (featureParam != null)
                    ReadFeatures(featureParam);
            }
        }

        public bool SupportsSDOTimeout
        {
            get { return _bSupportsSDOTimeout; }
        }

        public bool SupportsSDOJumpToLine
        {
            get { return _bSupportsSDOJumpToLine; }
        }

        public bool SupportsSDOAbortIfError
        {
            get { return _bSupportsSDOAbortIfError; }
        }

        public bool SupportsMasterHeartbeatNodeID
        {
            get { return _bSupportsMasterHeartbeatNodeID; }
        }
        
        public bool SupportsInhibitTime
        {
            get { return _bSupportsInhibitTime; }
        }
        
        public bool SupportsEventTime
        {
            get { return _bSupportsEventTime; }
        }

		
        private void ReadFeatures(IParameter featureParam)
        {
            // Each flag is read independently, with its current preset as fallback, so a parameter
            // listing only some identifiers changes only those flags. Example: sub-elements
            // SDOTimeout=FALSE and EventTime=TRUE give SupportsSDOTimeout false and
            // SupportsEventTime true, with the other four unchanged.
            _bSupportsSDOTimeout = ReadFeature(featureParam, s_SDOTimeoutIdentifier, _bSupportsSDOTimeout);
            _bSupportsSDOJumpToLine = ReadFeature(featureParam, s_SDOJumpToLineIdentifier, _bSupportsSDOJumpToLine);
            _bSupportsSDOAbortIfError = ReadFeature(featureParam, s_SDOAbortIfErrorIdentifier, _bSupportsSDOAbortIfError);
            _bSupportsMasterHeartbeatNodeID = ReadFeature(featureParam, s_MasterHeartbeatNodeIDIdentifier, _bSupportsMasterHeartbeatNodeID);
            _bSupportsEventTime = ReadFeature(featureParam, s_EventTimeIdentifier, _bSupportsEventTime);
            _bSupportsInhibitTime = ReadFeature(featureParam, s_InhibitTimeIdentifier, _bSupportsInhibitTime);
        }
        private bool ReadFeature(IParameter param, string stIdentfier, bool bDefault)
        {
            bool bRetVal = bDefault;
            // The converter is fetched on every call, once for each of the six identifiers.
            IConverterFromIEC convFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // Lookup is by sub-element name, and a present value goes through the IEC converter's
            // GetBoolean. An absent name returns bDefault untouched.
            if (param.SubElements.Contains(stIdentfier))
                bRetVal = convFromIEC.GetBoolean(param.SubElements[stIdentfier].Value);
            return bRetVal;
        }

    }
}
